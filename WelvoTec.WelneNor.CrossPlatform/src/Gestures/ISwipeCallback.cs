/*
 * Callback that receives the view on which a left or right swipe happened.
 */
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Gestures
{
    public interface ISwipeCallback
    {
        void onLeftSwipe(Xamarin.Forms.View view);

        void onRightSwipe(Xamarin.Forms.View view);
    }
}
