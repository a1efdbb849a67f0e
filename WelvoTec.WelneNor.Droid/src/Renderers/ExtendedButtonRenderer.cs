/*
 * Renders ExtendedButton on Android as a single-line, end-ellipsized AppCompat button whose text
 * gravity, typeface and compound image follow the Forms element. On attach and on each relevant
 * property change, the renderer routes to one of three update helpers. Alignment merges the
 * vertical and horizontal content alignments into one gravity value, and font maps the Forms font
 * to a typeface. Bitmap loads the image file, optionally tints it and places it on the side named
 * by the content layout.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using System.ComponentModel;
using WelvoTec.WelneNor.CrossPlatform.Controls;
using WelvoTec.WelneNor.Droid.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;
using PorterDuff = Android.Graphics.PorterDuff;

[assembly: ExportRenderer(typeof(ExtendedButton), typeof(WelvoTec.WelneNor.Droid.Renderers.ExtendedButtonRenderer))]
namespace WelvoTec.WelneNor.Droid.Renderers;

public class ExtendedButtonRenderer : Xamarin.Forms.Platform.Android.AppCompat.ButtonRenderer
{
    /// <summary>
    /// Null when the element is a plain Button rather than an ExtendedButton.
    /// </summary>
    private ExtendedButton FormsControl => Element as ExtendedButton;

    /// <summary>
    /// Reset to -1 on every bitmap update and set to the drawable's intrinsic height only when the
    /// button shows an image without text.
    /// </summary>
    private int _imageHeight = -1;

    public ExtendedButtonRenderer(Context context) : base(context)
    {
    }

    public ExtendedButtonRenderer(nint javaReference, JniHandleOwnership transfer)
    {
    }

    public ExtendedButtonRenderer(nint javaReference, JniHandleOwnership transfer, Context context) : base(context)
    {
    }

    protected override void OnDetachedFromWindow()
    {
        if (Element == null)
            return;

        base.OnDetachedFromWindow();
    }

    protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
    {
        base.OnElementChanged(e);

        if (e.NewElement != null)
        {
            Control.SetMaxLines(1);
            Control.Ellipsize = TextUtils.TruncateAt.End;

            if (FormsControl.ImageSource != null)
            {
                UpdateBitmap();
            }
        }

        // These run even when no new element arrives; both helpers return early without an element
        // or control.
        UpdateAlignment();
        UpdateFont();
    }

    protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == ExtendedButton.VerticalContentAlignmentProperty.PropertyName || e.PropertyName == ExtendedButton.HorizontalContentAlignmentProperty.PropertyName)
        {
            UpdateAlignment();
        }
        else if (e.PropertyName == Button.FontProperty.PropertyName)
        {
            UpdateFont();
        }
        else if (e.PropertyName == Button.ImageSourceProperty.PropertyName || e.PropertyName == ExtendedButton.ImageTintColorProperty.PropertyName)
        {
            UpdateBitmap();
        }

        // The extended properties are handled before the base renderer sees the change.
        base.OnElementPropertyChanged(sender, e);
    }

    private void UpdateFont()
    {
        if (Element == null || Control == null)
            return;

        Control.Typeface = Element.Font.ToExtendedTypeface(Context);
    }

    private void UpdateAlignment()
    {
        var button = Element as ExtendedButton;

        if (button == null || Control == null)
            return;

        Control.Gravity = button.VerticalContentAlignment.ToDroidVerticalGravity() | button.HorizontalContentAlignment.ToDroidHorizontalGravity();
    }

    private void UpdateBitmap()
    {
        FileImageSource fileImageSource = Element.Image;
        string iconFile = fileImageSource?.File;

        _imageHeight = -1;
        if (fileImageSource == null || string.IsNullOrWhiteSpace(iconFile))
        {
            Control.SetCompoundDrawablesWithIntrinsicBounds(null, null, null, null);
            return;
        }

        var image = ResourceManager.GetDrawable(Context, iconFile);

        var imageTintColor = FormsControl?.ImageTintColor;

        // Transparent means no tint. SrcIn keeps the image's alpha shape but replaces its colors
        // with the tint color.
        if (imageTintColor != Color.Transparent)
        {
            image.SetTint((int)imageTintColor.Value.ToAndroid());
            image.SetTintMode(PorterDuff.Mode.SrcIn);
        }

        // Image-only buttons drop their padding and put the drawable in the top slot, which
        // centers it horizontally above the empty text.
        if (string.IsNullOrEmpty(Element.Text))
        {
            Control.SetPadding(0, 0, 0, 0);
            Control.SetCompoundDrawablesWithIntrinsicBounds(null, image, null, null);
            _imageHeight = image.IntrinsicHeight;
            image?.Dispose();
            return;
        }

        var layout = Element.ContentLayout;
        switch (layout.Position)
        {
            case Button.ButtonContentLayout.ImagePosition.Top:
                Control.SetCompoundDrawablesWithIntrinsicBounds(null, image, null, null);
                break;
            case Button.ButtonContentLayout.ImagePosition.Bottom:
                Control.SetCompoundDrawablesWithIntrinsicBounds(null, null, null, image);
                break;
            case Button.ButtonContentLayout.ImagePosition.Right:
                Control.SetCompoundDrawablesWithIntrinsicBounds(null, null, image, null);
                break;
            // Left, and any position not listed above, falls back to placing the image left of the
            // text.
            default:
                Control.SetCompoundDrawablesWithIntrinsicBounds(image, null, null, null);
                break;
        }

        image?.Dispose();

        // Spacing is a double and the cast truncates it, so 6.7 becomes 6 pixels of padding
        // between image and text.
        Control.CompoundDrawablePadding = (int)layout.Spacing;
    }
}
