/*
 * Renders HyperlinkLabel elements through CustomLabelRenderer, so they share its long-label line
 * limit and touch handling. Apart from the constructors, its only code repeats the guard that
 * skips base detach handling while no element is attached.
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
using Android.Text;
using Android.Util;
using Java.Lang;

[assembly: ExportRenderer(typeof(HyperlinkLabel), typeof(HyperlinkLabelRenderer))]
namespace WelvoTec.WelneNor.Droid.Renderers
{
    public class HyperlinkLabelRenderer : CustomLabelRenderer
    {
        public HyperlinkLabelRenderer(Context context) : base(context)
        {
        }
        public HyperlinkLabelRenderer(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Ignores the handle and ownership and builds the renderer from the context alone.
        /// </summary>
        public HyperlinkLabelRenderer(IntPtr javaReference, JniHandleOwnership transfer, Context context) : this(context)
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
