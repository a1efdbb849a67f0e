/*
 * Detects horizontal swipes on a view by tracking pan gestures. When the pan completes, it reports
 * the direction through the callback.
 */
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Gestures
{
	public class SwipeListener : PanGestureRecognizer
	{
		ISwipeCallback _swipeCallback;

		double _translatedX;

		public SwipeListener ( View view, ISwipeCallback iSwipeCallBack )
		{
			_swipeCallback = iSwipeCallBack;

			var panGesture = new PanGestureRecognizer ();
			panGesture.PanUpdated += OnPanUpdated;

			view.GestureRecognizers.Add ( panGesture );
        }

        void OnPanUpdated ( object sender, PanUpdatedEventArgs e )
		{
			var view = (View)sender;

			switch ( e.StatusType )
			{
				case GestureStatus.Running:
					// Keeps the latest total horizontal offset, since the Completed case decides
					// the direction from it.
					_translatedX = e.TotalX;
					break;

				case GestureStatus.Completed:
					// A negative offset means leftward. A zero offset triggers neither callback.
					if ( _translatedX < 0 )
					{
						_swipeCallback.onLeftSwipe ( view );
					}
					else if ( _translatedX > 0 )
					{
						_swipeCallback.onRightSwipe ( view );
					}
					break;
			}
		}
	}
}
