/*
 * Adjusts each Android ImageCell row built by the base renderer. The row's left padding is fixed,
 * and its leading image is scaled to fit a fixed square.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportCell(typeof(ImageCell), typeof(WelvoTec.WelneNor.Droid.Renderers.ExtendedImageCellRenderer))]
namespace WelvoTec.WelneNor.Droid.Renderers;

public class ExtendedImageCellRenderer : ImageCellRenderer
{
    public ExtendedImageCellRenderer()
    {
    }

    public ExtendedImageCellRenderer(nint javaReference, JniHandleOwnership transfer) : this()
    {
    }

    protected override global::Android.Views.View GetCellCore(global::Xamarin.Forms.Cell item, global::Android.Views.View convertView, ViewGroup parent, Context context)
    {
        // Assumes the base returns a LinearLayout whose first child is the image view; any other
        // shape makes these casts throw.
        LinearLayout cellMainView = (LinearLayout)base.GetCellCore(item, convertView, parent, context);
        cellMainView.SetPadding(26, cellMainView.PaddingTop, 0, cellMainView.PaddingBottom);

        ImageView imageView = (ImageView)cellMainView.GetChildAt(0);
        imageView.SetScaleType(ImageView.ScaleType.FitCenter);
        // Both sizes are raw pixels, so 60 is physically smaller on denser screens.
        imageView.LayoutParameters.Width = 60;
        imageView.LayoutParameters.Height = 60;

        return cellMainView;
    }
}
