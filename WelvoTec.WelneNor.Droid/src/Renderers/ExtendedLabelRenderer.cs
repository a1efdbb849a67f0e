/*
 * Renders ExtendedLabel as a single-line label and reports back to the Forms element whether the
 * displayed text is cut off. After the base renderer applies a text, line-break or width change,
 * the renderer reads the native text layout. It then pushes the result through SetIsTruncated.
 */
using System.ComponentModel;
using Android.Content;
using Android.Runtime;
using WelvoTec.WelneNor.CrossPlatform.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ExtendedLabel), typeof(WelvoTec.WelneNor.Droid.Renderers.ExtendedLabelRenderer))]
namespace WelvoTec.WelneNor.Droid.Renderers;

public class ExtendedLabelRenderer : CustomLabelRenderer
{
    private ExtendedLabel FormsElement => Element as ExtendedLabel;

    public ExtendedLabelRenderer(Context context) : base(context)
    {
    }

    public ExtendedLabelRenderer(nint javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
    {
    }

    public ExtendedLabelRenderer(nint javaReference, JniHandleOwnership transfer, Context context) : this(context)
    {
    }

    protected override void OnDetachedFromWindow()
    {
        if (Element == null) return;

        base.OnDetachedFromWindow();
    }

    protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
    {
        base.OnElementChanged(e);

        if (e.NewElement != null)
        {
            Control.SetMaxLines(1);
        }
    }

    protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        base.OnElementPropertyChanged(sender, e);

        if (e.PropertyName == Label.TextProperty.PropertyName || e.PropertyName == Label.LineBreakModeProperty.PropertyName || e.PropertyName == Label.WidthProperty.PropertyName)
        {
            // The null-conditional covers a plain Label being rendered here, in which case nothing
            // is reported.
            FormsElement?.SetIsTruncated(GetIsTruncated());
        }
    }

    private bool GetIsTruncated()
    {
        // Alert: do not check for MaxLines property, as it returns -1 always
        if (Control != null && Control.Layout != null)
        {
            // Truncation is read from the last line only. A nonzero ellipsis count there, such as
            // 4 characters hidden behind an ellipsis, means true.
            int lineCount = Control.Layout.LineCount;
            if (lineCount > 0)
            {
                int ellipsisCount = Control.Layout.GetEllipsisCount(lineCount - 1);
                return ellipsisCount > 0;
            }
        }

        // No control, no layout yet or no lines all report false.
        return false;
    }
}
