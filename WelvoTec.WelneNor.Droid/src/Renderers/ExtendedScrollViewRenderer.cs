/*
 * Extends the Forms ScrollView renderer for ExtendedScrollView with touch handling. Drags are
 * swallowed while the element is not scrollable, and a finger lift that ends a scroll is kept from
 * reaching the content. The Down event records the scroll offset in _lastScrollY and the Up event
 * compares against it. The two must therefore arrive as a pair for the check to mean anything.
 */
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using System.ComponentModel;
using Android.Content;
using Android.Runtime;
using Android.Views;
using WelvoTec.WelneNor.CrossPlatform.Controls;

[assembly: ExportRenderer(typeof(ExtendedScrollView), typeof(WelvoTec.WelneNor.Droid.Renderers.ExtendedScrollViewRenderer))]
namespace WelvoTec.WelneNor.Droid.Renderers;

public class ExtendedScrollViewRenderer : ScrollViewRenderer
{
    private double _lastScrollY;

    public ExtendedScrollView FormsElement => Element as ExtendedScrollView;

    public ExtendedScrollViewRenderer(Context context) : base(context)
    {
    }

    public ExtendedScrollViewRenderer(nint javaReference, JniHandleOwnership transfer)
    {
    }

    public ExtendedScrollViewRenderer(nint javaReference, JniHandleOwnership transfer, Context context) : base(context)
    {
    }

    protected override void OnDetachedFromWindow()
    {
        if (Element == null) return;

        base.OnDetachedFromWindow();
    }

    protected override void OnElementChanged(VisualElementChangedEventArgs e)
    {
        base.OnElementChanged(e);

        if (e.OldElement != null)
        {
            // Unsubscribing the old element keeps the handler attached only to the element
            // currently rendered.
            e.OldElement.PropertyChanged -= OnElementPropertyChanged;
        }

        if (e.NewElement != null)
        {
            e.NewElement.PropertyChanged += OnElementPropertyChanged;
        }
    }

    private void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
    }

    public override bool DispatchTouchEvent(MotionEvent e)
    {
        if (e.ActionMasked == MotionEventActions.Move)
        {
            if (!FormsElement.IsScrollable)
            {
                // Returning true consumes the move without dispatching it, so neither the scroll
                // view nor its children react to the drag.
                return true;
            }
        }
        else if (e.ActionMasked == MotionEventActions.Down)
        {
            _lastScrollY = ScrollY;
        }
        else if (e.ActionMasked == MotionEventActions.Up)
        {
            // If the position changed, the release goes only to the scroll view itself and the pressed
            // state is cleared, so content does not get a click at the end of a scroll.
            if (!_lastScrollY.Equals(ScrollY))
            {
                Pressed = false;
                Invalidate();

                // Setting the flag and clearing it right after leaves it cleared on this view and,
                // through propagation, on its parents.
                RequestDisallowInterceptTouchEvent(true);
                RequestDisallowInterceptTouchEvent(false);

                OnTouchEvent(e);
                return true;
            }
        }

        return base.DispatchTouchEvent(e);
    }
}
