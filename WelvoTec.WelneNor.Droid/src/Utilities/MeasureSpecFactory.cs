/*
 * Packs a size and a mode into one Android measure spec and reads the size back. The mode lives in
 * the top two bits and the size below them.
 */
using Xamarin.Forms.Platform.Android;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Android.Content;
using Android.App;
using Android.Content.PM;

namespace WelvoTec.WelneNor.Droid.Utilities
{
    static class MeasureSpecFactory
    {
        public static int GetSize(int measureSpec)
        {
            return measureSpec & ( ~(3 << 30));
        }

        public static int MakeMeasureSpec(int size, MeasureSpecMode mode)
        {
            return size + (int)mode;
        }
    }
}
