/*
 * Replaces the Android renderer for every Xamarin.Forms ListView so that the soft keyboard is
 * dismissed as soon as the native list starts to move. The scroll listener is attached in
 * OnElementChanged after the base has had the chance to create the native list. Detaching skips
 * the base handling while no element is attached.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Widget;
using System;
using WelvoTec.WelneNor.CrossPlatform.Controls;
using Android.Views;
using WelvoTec.WelneNor.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Xamarin.Forms.ListView), typeof(CustomListViewRenderer))]
namespace WelvoTec.WelneNor.Droid.Renderers
{
    public class CustomListViewRenderer : ListViewRenderer
    {
        public CustomListViewRenderer(Context context) : base(context)
        {
        }

        public CustomListViewRenderer(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        public CustomListViewRenderer(IntPtr javaReference, JniHandleOwnership transfer, Context context) :  base(context)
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
        
    protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.ListView> e)
    {
      base.OnElementChanged(e);
      if (this.Control == null)
      {
        return;
      }
      this.Control.ScrollStateChanged += delegate(object sender, AbsListView.ScrollStateChangedEventArgs ev)
      {
        // Any non-idle state, whether a touch scroll or a fling, hides the keyboard. Control is
        // checked again because the handler runs later than the subscription.
        if (ev.ScrollState != ScrollState.Idle && this.Control != null)
        {
          var inputMethodManager = this.Control.Context.GetSystemService("input_method") as Android.Views.InputMethods.InputMethodManager;
          if (inputMethodManager != null)
          {
            // Passing no flags, rather than ImplicitOnly, hides the keyboard even when the user
            // opened it explicitly. The window token selects the list's own window.
            inputMethodManager.HideSoftInputFromWindow(this.Control.WindowToken, Android.Views.InputMethods.HideSoftInputFlags.None);
          }
        }
      };
    }
    }
}
