/*
 * Replaces the platform renderer for every Xamarin.Forms Picker. When an element is attached, it
 * strips the native control's default background, margins and padding so the picker text sits
 * flush inside the space the Forms layout gives it.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text.Format;
using Android.Util;
using Android.Views;
using Android.Widget;
using WelvoTec.WelneNor.CrossPlatform.Controls;
using WelvoTec.WelneNor.Droid.Renderers;
using AlertDialog = Android.App.AlertDialog;
using Picker = Xamarin.Forms.Picker;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Picker), typeof(BasePickerRenderer))]
namespace WelvoTec.WelneNor.Droid.Renderers;

public class BasePickerRenderer : Xamarin.Forms.Platform.Android.AppCompat.PickerRenderer
{
    public BasePickerRenderer(Context context) : base(context)
    {
    }

    public BasePickerRenderer(nint javaReference, JniHandleOwnership transfer)
    {
    }

    public BasePickerRenderer(nint javaReference, JniHandleOwnership transfer, Context context) : base(context)
    {
    }

    protected override void OnDetachedFromWindow()
    {
        // With no element attached, the base detach handling is skipped entirely.
        if (Element == null) return;
        
        base.OnDetachedFromWindow();
    }

    protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Picker> e)
    {
        base.OnElementChanged(e);

        if (e.NewElement != null)
        {
            Control.Background = null;
            // Remove the padding and margin around the control's elements                
            var layoutParams = new ViewGroup.MarginLayoutParams(Control.LayoutParameters);
            layoutParams.SetMargins(0, 0, 0, 0);

            // One params instance is given to both the renderer view and the native control. It is
            // copied from the control's current params, so width and height are kept.
            LayoutParameters = layoutParams;
            Control.LayoutParameters = layoutParams;
            Control.SetPadding(0, 0, 0, 0);
            SetPadding(0, 0, 0, 0);
        }
    }
}
