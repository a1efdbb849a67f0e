/*
 * Replaces the Android renderer for every Xamarin.Forms Label. Labels with the IsLongLabel
 * attached property set get a very high line limit once the native view exists. Exceptions thrown
 * while the base handles a touch are swallowed. Detaching skips the base handling while no element
 * is attached.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using System;
using WelvoTec.WelneNor.CrossPlatform.Controls;
using Android.Views;
using WelvoTec.WelneNor.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Label), typeof(CustomLabelRenderer))]
namespace WelvoTec.WelneNor.Droid.Renderers
{
    public class CustomLabelRenderer : LabelRenderer
    {
        public CustomLabelRenderer(Context context) : base(context)
        {
        }

        public CustomLabelRenderer(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        public CustomLabelRenderer(IntPtr javaReference, JniHandleOwnership transfer, Context context) :  base(context)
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
        
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
          base.OnElementChanged(e);
          // Control is checked first because the native text view can be null here. Labels without
          // the flag keep whatever line limit the base set.
          if (this.Control != null && CrossPlatform.Effects.LabelEffects.GetIsLongLabel(base.Element))
          {
            this.Control.SetMaxLines(10000);
          }
        }
    
    public override bool OnTouchEvent(MotionEvent e)
    {
      try
      {
        return base.OnTouchEvent(e);
      }
      catch // this is needed for Android to enable text selection
      {
        // Returning false reports the touch as not consumed.
        return false;
      }
    }
    }
}
