/*
 * Implements a bottom-sheet style container whose whole view slides vertically between three
 * anchor positions, with a header and a scrollable body placed into containers defined in XAML.
 * Drag input arrives through the public OnTouchMoved and OnTouchEnded delegates and through the
 * inner scroll view's Scrolled event. The handlers hand control back and forth between moving the
 * sheet itself and letting scrollContainer scroll, by toggling IsScrollable. When a touch ends,
 * the sheet snaps to an anchor with a short animation and reports its final position through
 * OnAnchored.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelvoTec.WelneNor.CrossPlatform.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NestedScrollView : ContentView, IDisposable
    {
        /// <summary>
        /// Handle name for the snap animation committed on this view in OnInternalTouchEnded.
        /// </summary>
        private static readonly string _snapToAnchorAnimation = "SnapToAnchorAnimation";

        #region Bindable Properties

        /// <summary>
        /// Read only when a touch ends, and only on iOS, to decide whether the top padding is
        /// animated along with the snap.
        /// </summary>
        public static readonly BindableProperty HasExtraTopPaddingProperty =
            BindableProperty.Create(
                nameof(HasExtraTopPadding),
                typeof(bool),
                typeof(NestedScrollView),
                false,
                BindingMode.TwoWay);

        /// <summary>
        /// Anchors are TranslationY values for the whole view. With the defaults of 0, 300 and 550,
        /// Top &lt; Middle &lt; Bottom holds, and AnimateContentView relies on that order for its
        /// range check.
        /// </summary>
        public static readonly BindableProperty TopAnchorProperty =
            BindableProperty.Create(
                nameof(TopAnchor),
                typeof(double),
                typeof(NestedScrollView),
                0.0,
                BindingMode.TwoWay);

        public static readonly BindableProperty MiddleAnchorProperty =
            BindableProperty.Create(
                nameof(MiddleAnchor),
                typeof(double),
                typeof(NestedScrollView),
                300.0,
                BindingMode.TwoWay);

        public static readonly BindableProperty BottomAnchorProperty =
            BindableProperty.Create(
                nameof(BottomAnchor),
                typeof(double),
                typeof(NestedScrollView),
                550.0,
                BindingMode.TwoWay);

        /// <summary>
        /// The coerce callback places the header view into headerContainer as a side effect of
        /// every set.
        /// </summary>
        public static readonly BindableProperty HeaderProperty =
            BindableProperty.Create(
                nameof(Header),
                typeof(View),
                typeof(NestedScrollView),
                default(View),
                BindingMode.TwoWay,
                coerceValue: HeaderCoerceValue);

        public static readonly BindableProperty BodyProperty =
            BindableProperty.Create(
                nameof(Body),
                typeof(View),
                typeof(NestedScrollView),
                default(View),
                BindingMode.TwoWay,
                coerceValue: BodyCoerceValue);

        /// <summary>
        /// When false, every drag and scroll handler returns at once, and ResetToDefaultState
        /// leaves the inner scroll view scrollable.
        /// </summary>
        public static readonly BindableProperty EnableContainerDragProperty =
            BindableProperty.Create(
                nameof(EnableContainerDrag),
                typeof(bool),
                typeof(NestedScrollView),
                false,
                BindingMode.TwoWay);

        #endregion

        /// <summary>
        /// Public multicast delegates that are invoked from outside this class. The constructor
        /// attaches the internal handlers first, so external subscribers run alongside them.
        /// </summary>
        public EventHandler<ExtendedScrollEventArgs> OnTouchEnded;
        public EventHandler<ExtendedScrollEventArgs> OnTouchMoved;
        public EventHandler<double> OnAnchored;

        /// <summary>
        /// ScrollY from the previous Scrolled event, used to tell the scroll direction.
        /// </summary>
        private double lastScrollY = 0;
        private bool disposedValue;

        /// <summary>
        /// False while a drag or scroll is in progress. It becomes true again when a snap animation
        /// finishes or the view is reset.
        /// </summary>
        public bool CanTapItem { get; private set; }

        public NestedScrollView()
        {
            InitializeComponent();
            OnTouchMoved += OnInternalTouchMoved;
            OnTouchEnded += OnInternalTouchEnded;
        }

        /// <summary>
        /// Does nothing after Dispose. The finally block puts the sheet at MiddleAnchor with no
        /// padding even when the scroll view calls throw.
        /// </summary>
        public void ResetToDefaultState()
        {
            if (!disposedValue)
            {
                try
                {
                    CanTapItem = true;

                    scrollContainer.IsScrollable = !EnableContainerDrag;
                    // Not awaited; the scroll-to-top runs without animation, alongside the
                    // position reset below.
                    scrollContainer.ScrollToAsync(0, 0, false);
                }
                catch { } //workaround: scrollview could not be found on some phones like Vivo Y85.
                finally
                {
                    TranslationY = MiddleAnchor;
                    Padding = new Thickness(0, 0, 0, 0);
                }
            }
        }

        #region Helpers

        public bool HasExtraTopPadding
        {
            get => (bool)GetValue(HasExtraTopPaddingProperty);
            set => SetValue(HasExtraTopPaddingProperty, value);
        }

        public double TopAnchor
        {
            get => (double)GetValue(TopAnchorProperty);
            set => SetValue(TopAnchorProperty, value);
        }

        public double MiddleAnchor
        {
            get => (double)GetValue(MiddleAnchorProperty);
            set => SetValue(MiddleAnchorProperty, value);
        }

        public double BottomAnchor
        {
            get => (double)GetValue(BottomAnchorProperty);
            set => SetValue(BottomAnchorProperty, value);
        }

        /// <summary>
        /// Computed from the current TranslationY each time it is read; it is not cached.
        /// </summary>
        public double ClosestAnchor
        {
            get => new double[3] { TopAnchor, MiddleAnchor, BottomAnchor }.FindClosest(TranslationY);
        }

        public View Header
        {
            get => (View)GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        public View Body
        {
            get => (View)GetValue(BodyProperty);
            set => SetValue(BodyProperty, value);
        }

        public bool EnableContainerDrag
        {
            get => (bool)GetValue(EnableContainerDragProperty);
            set => SetValue(EnableContainerDragProperty, value);
        }

        /// <summary>
        /// Leaves headerContainer unchanged when the new value is null or is not a View.
        /// </summary>
        private static object HeaderCoerceValue(BindableObject bindableObject, object value)
        {
            if (bindableObject != null && value != null && value is View)
            {
                ((NestedScrollView)bindableObject).headerContainer.Content = (View)value;
            }

            // The value is returned unchanged, so coercion only copies it into the container and
            // never alters the stored property.
            return value;
        }

        private static object BodyCoerceValue(BindableObject bindableObject, object value)
        {
            if (bindableObject != null && value != null && value is View)
            {
                ((NestedScrollView)bindableObject).bodyContainer.Content = (View)value;
            }

            return value;
        }

        #endregion

        #region Animate Content while dragging

        /// <summary>
        /// Keeps the header pinned while the body scrolls. Once the sheet sits at TranslationY 0,
        /// this handler decides whether further scrolling moves the inner content or hands control
        /// back to dragging the sheet.
        /// </summary>
        private void OnInternalScrollViewScrolled(object sender, ScrolledEventArgs e)
        {
            if (!EnableContainerDrag)
            {
                return;
            }

            CanTapItem = false;
            // Negative ScrollY (overscroll) is clamped to 0, so the header never moves below its
            // resting place.
            headerContainer.TranslationY = e.ScrollY >= 0 ? e.ScrollY : 0;

            // Compares with the literal 0, not TopAnchor, so this branch only runs when the sheet
            // is exactly at zero.
            if (TranslationY.Equals(0))
            {
                // A positive delta means ScrollY grew since the last event; inner scrolling is
                // switched off only while the scroll container is still at its top.
                if (e.ScrollY - lastScrollY > 0)
                {
                    if (scrollContainer.ScrollY <= 0)
                    {
                        DisableInnerScrollView();
                    }
                }
                else if (e.ScrollY.Equals(0))
                {
                    // With the inner scroller on, this call only switches it off; otherwise it
                    // nudges the sheet down by one unit.
                    AnimateContentView(1);
                }
                else
                {
                    AnimateInnerScrollView();
                }
            }

            // Stored after the checks, so the next event compares against this one.
            lastScrollY = e.ScrollY;
        }

        /// <summary>
        /// When the sheet is at 0, a downward gesture gives control to the inner scroller. In any
        /// other case, the sheet follows the finger only while the inner content is scrolled fully
        /// to the top.
        /// </summary>
        private void OnInternalTouchMoved(object sender, ExtendedScrollEventArgs e)
        {
            if (!EnableContainerDrag)
            {
                return;
            }

            CanTapItem = false;

            if (TranslationY.Equals(0))
            {
                if (e.Direction == GestureDirection.Down)
                {
                    AnimateInnerScrollView();
                }
                else if (scrollContainer.ScrollY <= 0)
                {
                    AnimateContentView(e.Offset);
                }
            }
            else if (scrollContainer.ScrollY <= 0)
            {
                AnimateContentView(e.Offset);
            }
        }

        /// <summary>
        /// Snaps the sheet to an anchor when the finger lifts. The anchor and the padding are
        /// animated together, and inner scrolling is re-enabled on iOS once the sheet is fully
        /// expanded.
        /// </summary>
        private void OnInternalTouchEnded(object sender, ExtendedScrollEventArgs e)
        {
            if (!EnableContainerDrag)
            {
                return;
            }

            //Android issue: enable TapGestureRecognizer on CollectionView when OnTouchEnded GestureType.Tap is supported. 
            //iOS issue: if tap, sometimes GestureType.Tap wouldn't be called.

            CanTapItem =
                (Device.RuntimePlatform == "Android" && e.GestureType is GestureType.Tap)
                || (Device.RuntimePlatform == "iOS" && e.GestureType is GestureType.Unspecified);

            // The target anchor is chosen from the magnitude of the gesture offset, not from the
            // current TranslationY.
            var absoluteOffset = Math.Abs(e.Offset);
            var anchors = new List<double> { TopAnchor, MiddleAnchor, BottomAnchor };
            var closest = anchors.FindClosest(absoluteOffset);

            // Expanded means the chosen anchor is about equal to TopAnchor; this drives both the
            // padding target and the iOS scroll re-enable.
            var isExpanded = closest.AboutEqual(TopAnchor);

            Animation animGroup = new Animation();

            Animation yAnim = new Animation
                (v => TranslationY = v,
                TranslationY,
                closest,
                Easing.CubicOut);

            // Animates the top padding from its current value to 20 when expanding, or to 0
            // otherwise.
            Animation pAnim = new Animation
                (v => Padding = new Thickness(0, v, 0, 0),
                Padding.Top,
                isExpanded ? 20 : 0,
                Easing.Linear);

            animGroup.Add(0, 1, yAnim);

            if (Device.RuntimePlatform == "iOS" && HasExtraTopPadding)
            {
                // Runs only over the first half of the group, so the padding settles before the
                // slide finishes.
                animGroup.Add(0, 0.5, pAnim);
            }

            // Runs at a 16 ms frame rate for 250 ms. The finished callback below runs after the
            // last frame.
            animGroup.Commit(this, _snapToAnchorAnimation, 16, 250, null,
            (d, b) =>
            {
                yAnim = null;
                pAnim = null;
                animGroup = null;
                // Tapping is allowed again whatever the touch-end gesture type set it to.
                CanTapItem = true;

                if (isExpanded && Device.RuntimePlatform == "iOS")
                {
                    EnableInnerScrollView();
                }

                // Reports the TranslationY actually reached, which is the chosen anchor once the
                // animation completes.
                OnAnchored?.Invoke(this, TranslationY);
            });
        }

        /// <summary>
        /// If the inner scroller is on, the first call only turns it off, so the sheet starts
        /// moving on the next call. For example, TranslationY 300 with offset 40 gives 340 and is
        /// applied, while 530 with offset 30 gives 560 and is dropped.
        /// </summary>
        private void AnimateContentView(double offset)
        {
            if (scrollContainer.IsScrollable)
            {
                DisableInnerScrollView();
                return;
            }

            if (offset.Equals(0))
            {
                return;
            }

            var position = TranslationY + offset;

            // Out-of-range moves are dropped rather than clamped, so the sheet stops short of the
            // outer anchors until a touch-end snap reaches them.
            if (position >= BottomAnchor || position <= TopAnchor)
            {
                return;
            }

            TranslationY = position;
        }

        /// <summary>
        /// Only ever turns scrolling on; turning it off is left to AnimateContentView and the
        /// scroll handler.
        /// </summary>
        private void AnimateInnerScrollView()
        {
            if (!scrollContainer.IsScrollable)
            {
                EnableInnerScrollView();
            }
        }

        #endregion

        #region ScrollView

        private void EnableInnerScrollView()
        {
            scrollContainer.IsScrollable = true;
        }

        private void DisableInnerScrollView()
        {
            scrollContainer.IsScrollable = false;
        }

        #endregion

        #region IDisposable Support

        /// <summary>
        /// Detaches the internal handlers and drops OnAnchored subscribers and view references.
        /// Once the flag is set, repeated calls and ResetToDefaultState do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    OnTouchMoved -= OnInternalTouchMoved;
                    OnTouchEnded -= OnInternalTouchEnded;
                    OnAnchored = null;
                    Header = null;
                    Content = null;
                }

                // Set even when disposing is false, so the guarded paths stay disabled.
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
