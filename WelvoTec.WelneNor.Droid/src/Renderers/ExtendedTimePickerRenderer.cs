/*
 * Renders the extended time picker on Android, hiding the native underline when the element asks
 * for no border and restoring the native background when it asks for one. OnElementChanged first
 * records the control's background, then applies the border choice and a fixed text size, and
 * finally right-aligns the text. SetBorder depends on that capture having already happened.
 */
using Android.Content;
using Android.Widget;
using WelvoTec.WelneNor.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.Graphics;
using Android.Runtime;

[assembly: ExportRenderer(typeof(WelvoTec.WelneNor.CrossPlatform.Controls.ExtendedTimePicker), typeof(ExtendedTimePickerRenderer))]
namespace WelvoTec.WelneNor.Droid.Renderers
{
    public class ExtendedTimePickerRenderer : BaseTimePickerRenderer
    {
        Drawable originalBackground;

        public ExtendedTimePickerRenderer(Context context) : base(context)
        {
        }

        public ExtendedTimePickerRenderer(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference,transfer)
        {

        }

        /// <summary>
        /// Chains to this(context), so unlike the two-argument constructor, the JNI handle is not
        /// passed to the base.
        /// </summary>
        public ExtendedTimePickerRenderer(System.IntPtr javaReference, JniHandleOwnership transfer, Context context) : this(context)
        {

        }

        protected override void OnDetachedFromWindow()
        {
            if (Element == null)
            {
                return;
            }

            base.OnDetachedFromWindow();
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.TimePicker> e)
        {
            base.OnElementChanged(e);
            // The cast gives null when there is no new element or it is a plain TimePicker; only
            // the alignment below is applied then.
            var view = e.NewElement as CrossPlatform.Controls.ExtendedTimePicker;
            // The native background is captured only once. A later element with HasBorder then
            // restores the platform look rather than the transparent shape set earlier.
            if(originalBackground == null)
            {
                originalBackground = Control.Background;
            }
            if (view != null)
            {
                SetBorder(view);
                // TextView.TextSize is in sp, so this follows the user's font scale.
                Control.TextSize = 14;
            }
            Control.TextAlignment = Android.Views.TextAlignment.TextEnd;
        }

        void SetBorder(CrossPlatform.Controls.ExtendedTimePicker view)
        {
            if (!view.HasBorder)
            {
                // A stroke-only shape with alpha 0 draws nothing, which removes the default
                // underline.
                var drawable = new ShapeDrawable(new RectShape());
                drawable.Paint.Alpha = 0;
                drawable.Paint.SetStyle(Paint.Style.Stroke);

                Control.Background = drawable;
            }
            else
            {
                // If the control had no background at capture time, originalBackground stays null
                // and is captured again on the next element change.
                Control.SetBackground(originalBackground);
            }
        }
    }
}
