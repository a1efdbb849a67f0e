/*
 * Draws a RoundedBoxView on Android by giving the native view a GradientDrawable background that
 * holds the fill color, one corner radius and a border stroke. The renderer builds that drawable
 * when an element is attached and forwards each property change to the extension methods. The
 * update methods only change an existing GradientDrawable background, so InitializeFrom must run
 * before them. The top-left corner radius is used for all corners, and both radius and border
 * thickness are scaled before they reach the drawable.
 */
using WelvoTec.WelneNor.CrossPlatform.Controls;
using Android.Content;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using UIViewExtensions = WelvoTec.WelneNor.Droid.Renderers.UIViewExtensions;
using View = Android.Views.View;

[assembly: ExportRenderer(typeof(RoundedBoxView), typeof(WelvoTec.WelneNor.Droid.Renderers.RoundedBoxViewRenderer))]
namespace WelvoTec.WelneNor.Droid.Renderers
{
    public class RoundedBoxViewRenderer : ViewRenderer<RoundedBoxView, View>
    {
        public RoundedBoxViewRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// Reads Element directly; it is null after detach, and the extension methods return early
        /// in that case.
        /// </summary>
        private RoundedBoxView _formControl => Element;

        public static void Init()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<RoundedBoxView> e)
        {
            base.OnElementChanged(e);

            // Runs on every element change; on detach Element is null, so InitializeFrom returns
            // without doing anything.
            this.InitializeFrom(_formControl);
        }


        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            this.UpdateFrom(_formControl, e.PropertyName);
        }
    }

    public static class UIViewExtensions
    {


        public static void InitializeFrom(this View nativeControl, RoundedBoxView formsControl)
        {
            if (nativeControl == null || formsControl == null)
            {
                return;
            }

            // Replaces any earlier background; later updates change this same drawable object.
            var geometryDrawable = new Android.Graphics.Drawables.GradientDrawable();
            geometryDrawable.SetColor(formsControl.BackgroundColor.ToAndroid());
            nativeControl.Background = geometryDrawable;
            // Only TopLeft is read, and the drawable applies that one radius to every corner.
            UpdateCornerRadius(nativeControl, formsControl.CornerRadius.TopLeft);
            UpdateBorder(nativeControl, formsControl.BorderColor, formsControl.BorderThickness);
        }

        public static void UpdateFrom(this View nativeControl, RoundedBoxView formsControl, string propertyChanged)
        {
            if (nativeControl == null || formsControl == null)
            {
                return;
            }

            if (propertyChanged == BoxView.CornerRadiusProperty.PropertyName)
            {
                UpdateCornerRadius(nativeControl, formsControl.CornerRadius.TopLeft);
            }

            if (propertyChanged == VisualElement.BackgroundColorProperty.PropertyName)
            {
                // If the background has been replaced by something other than a GradientDrawable,
                // color changes are ignored.
                if (nativeControl.Background is Android.Graphics.Drawables.GradientDrawable geometryDrawable)
                {
                    geometryDrawable.SetColor(formsControl.BackgroundColor.ToAndroid());
                }

            }

            // SetStroke takes width and color together, so a change to either property resends
            // both.
            if (propertyChanged == RoundedBoxView.BorderColorProperty.PropertyName)
            {
                UpdateBorder(nativeControl, formsControl.BorderColor, formsControl.BorderThickness);
            }

            if (propertyChanged == RoundedBoxView.BorderThicknessProperty.PropertyName)
            {
                UpdateBorder(nativeControl, formsControl.BorderColor, formsControl.BorderThickness);
            }
        }

        public static void UpdateBorder(this View nativeControl, Xamarin.Forms.Color color, int thickness)
        {
            if (nativeControl.Background is Android.Graphics.Drawables.GradientDrawable geometryDrawable)
            {
                // SetStroke takes a width in pixels; a thickness of 2 becomes a 6-pixel stroke.
                var drawableThickness = thickness * 3;
                geometryDrawable.SetStroke(drawableThickness, color.ToAndroid());
            }
        }

        public static void UpdateCornerRadius(this View nativeControl, double cornerRadius)
        {

            // iOS requires bigger corner radii than Android to look close to the same.
            if (nativeControl.Background is Android.Graphics.Drawables.GradientDrawable geometryDrawable)
            {
                // A corner radius of 10 becomes 37 pixels.
                var setRadius = (float)(cornerRadius * 3.7);
                geometryDrawable.SetCornerRadius(setRadius);
            }
        }
    }
}
