/*
 * Tracks touches on NestedScrollView and reports them to the Forms element as drag deltas and tap
 * or non-tap gestures. Each event the view intercepts or receives is routed by action. Down
 * records the start time and positions, and each Move reports the vertical delta since the
 * previous event through OnTouchMoved. Up reports the view's current translation through
 * OnTouchEnded, but only after at least one Move. The fields carry state across one gesture, from
 * Down to Up.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;
using WelvoTec.WelneNor.CrossPlatform.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(NestedScrollView), typeof(WelvoTec.WelneNor.Droid.Renderers.NestedScrollViewRenderer))]
namespace WelvoTec.WelneNor.Droid.Renderers;

public class NestedScrollViewRenderer : VisualElementRenderer<NestedScrollView>
{
    private long pressStartTime;
    private float pressedX;
    private float pressedY;
    private bool stayedWithinClickDistance;
    /// <summary>
    /// Raw screen coordinates of the previous event, used for move deltas. pressedX and pressedY
    /// are view-local and only feed the tap distance test.
    /// </summary>
    private Xamarin.Forms.Point _lastPoint;
    private bool _hasDragStarted;

    /// <summary>
    /// A tap must last under 1000 ms and stay within 15 dp of the press point.
    /// </summary>
    private static int MAX_TAP_DURATION = 1000;
    private static int MAX_TAP_DISTANCE = 15;

    public NestedScrollViewRenderer(Context context) : base(context)
    {
    }

    public NestedScrollViewRenderer(nint javaReference, JniHandleOwnership transfer)
    {
    }

    public NestedScrollViewRenderer(nint javaReference, JniHandleOwnership transfer, Context context) : base(context)
    {
    }

    protected override void OnDetachedFromWindow()
    {
        if (Element == null) return;

        base.OnDetachedFromWindow();
    }

    public override bool OnInterceptTouchEvent(MotionEvent ev)
    {
        // Both the intercept and touch paths feed the tracker, so it sees events whether or not a
        // child is receiving them.
        ProcessTouchEvents(ev);

        return base.OnInterceptTouchEvent(ev);
    }

    public override bool OnTouchEvent(MotionEvent e)
    {
        ProcessTouchEvents(e);

        return base.OnTouchEvent(e);
    }

    private void ProcessTouchEvents(MotionEvent e)
    {
        // get masked (not specific to a pointer) action
        switch (e.ActionMasked)
        {
            case MotionEventActions.Down:
                OnTouchBegan(e);
                break;
            case MotionEventActions.Move:
                OnTouchMoved(e);
                break;
            case MotionEventActions.Up:
                OnTouchEnded(e);
                break;
            case MotionEventActions.Cancel:
                OnTouchCancelled();
                break;
        }
    }

    private void OnTouchBegan(MotionEvent e)
    {
        pressStartTime = DateTime.Now.Ticks;
        pressedX = e.GetX();
        pressedY = e.GetY();
        _lastPoint = new Xamarin.Forms.Point(e.RawX, e.RawY);
        stayedWithinClickDistance = true;
    }

    private void OnTouchMoved(MotionEvent e)
    {
        _hasDragStarted = true;

        if (stayedWithinClickDistance && GetDistance(pressedX, pressedY, e.GetX(), e.GetY()) > MAX_TAP_DISTANCE)
        {
            stayedWithinClickDistance = false;
        }

        var delta = new Xamarin.Forms.Point(e.RawX - _lastPoint.X, e.RawY - _lastPoint.Y);

        // A positive raw Y change means the finger moved down the screen; zero counts as Up.
        GestureDirection gestureDirection = e.RawY - _lastPoint.Y > 0 ? GestureDirection.Down : GestureDirection.Up;
        GestureType gestureType = stayedWithinClickDistance ? GestureType.Tap : GestureType.None;

        Element.OnTouchMoved.Invoke(Element, new ExtendedScrollEventArgs(delta.Y, gestureDirection, gestureType));

        _lastPoint = new Xamarin.Forms.Point(e.RawX, e.RawY);
    }

    private void OnTouchEnded(MotionEvent e)
    {
        if (Element == null) return;

        if (_hasDragStarted)
        {
            if (Element.OnTouchEnded != null)
            {
                // Ticks are 100 ns units, and dividing the elapsed ticks by TicksPerMillisecond
                // gives whole milliseconds. For example, 7,500,000 ticks is 750 ms, a valid
                // duration.
                var isValidTap = ((DateTime.Now.Ticks - pressStartTime) / TimeSpan.TicksPerMillisecond) < MAX_TAP_DURATION
                    && stayedWithinClickDistance;

                Xamarin.Forms.Point elementTranslation = GetElementTranslation();
                GestureType gestureType = isValidTap ? GestureType.Tap : GestureType.None;

                // Direction is always reported as Up at release. The value is the view's vertical
                // translation in Forms units, not a delta.
                Element.OnTouchEnded(Element, new ExtendedScrollEventArgs(elementTranslation.Y, GestureDirection.Up, gestureType));
            }
        }

        _hasDragStarted = false;
    }

    private void OnTouchCancelled()
    {
    }

    private Xamarin.Forms.Point GetElementTranslation()
    {
        var tx = this.Context.FromPixels(this.TranslationX);
        var ty = this.Context.FromPixels(this.TranslationY);

        return new Xamarin.Forms.Point(tx, ty);
    }

    private float GetDistance(float x1, float y1, float x2, float y2)
    {
        float dx = x1 - x2;
        float dy = y1 - y2;
        float distance = (float)(Math.Sqrt(dx * dx + dy * dy));
        // The pixel distance is converted to dp before comparison. A 30 by 30 px move at density 3
        // is about 42.4 px, or 14.1 dp, so it still counts as a tap.
        return PixelToDp(distance);
    }

    private float PixelToDp(float px)
    {
        float dp = px / Resources.DisplayMetrics.Density;
        return dp;
    }
}
