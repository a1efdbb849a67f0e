/*
 * A time picker renderer whose only change from the base is that detaching from the window does
 * nothing once the renderer has no element.
 */
using System;
using Android.Content;
using Android.Runtime;
using Xamarin.Forms.Platform.Android;

namespace WelvoTec.WelneNor.Droid.Renderers
{
    /// <summary>
    /// Base of the app's time picker renderers.
    /// </summary>
    public class BaseTimePickerRenderer : TimePickerRenderer
    {
        public BaseTimePickerRenderer(Context context) : base(context)
        {
        }

        public BaseTimePickerRenderer(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        /// <summary>
        /// The Java handle and ownership arguments are not passed on; only the context reaches the
        /// base.
        /// </summary>
        public BaseTimePickerRenderer(IntPtr javaReference, JniHandleOwnership transfer, Context context) : base(context)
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
    }
}
