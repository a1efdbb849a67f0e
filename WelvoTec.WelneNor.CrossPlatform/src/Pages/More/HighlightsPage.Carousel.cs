/*
 * Keeps a swipeable highlights carousel in step with its view model. The constructor subscribes to
 * the view model's image, highlight list and selected index, and to the finish button for
 * analytics. A new highlight list goes through InvalidateData, which rebuilds one pagination dot
 * per item and adds the swipe recognizer once. A new selected index goes through UpdateIndex,
 * which clamps it, shows that item's images and button text, and fades only the dots whose state
 * changed. Swipes change SelectedIndex, which feeds back into UpdateIndex.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ReactiveUI;
using ReactiveUI.XamForms;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.More;
using static WelvoTec.WelneNor.CrossPlatform.Helper.MathsHelper;
using WelvoTec.WelneNor.CrossPlatform.Gestures;
using Xamarin.Essentials;

namespace WelvoTec.WelneNor.CrossPlatform.Pages.More
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HighlightsPage : BaseRxContentPage<HighlightsViewModel>, ISwipeCallback
    {
        public HighlightsPage()
        {
            InitializeComponent();

            // The image string is turned into a Uri, so a relative or malformed value throws
            // UriFormatException inside this subscription.
            Disposables.Add(
                
                ViewModel.WhenAnyValue(x => x.Image)
                .WhereNotNull()
                .Subscribe(img => backgroundImage.Source =
                new UriImageSource()
                {
                    Uri = new Uri(img)
                }
                ));

                
            Disposables.Add(
                this.WhenAnyValue(x => x.ViewModel.Highlights)
                .WhereNotNull()
                .Subscribe(highlights =>
                {
                    // The dots are rebuilt before the page is announced, so the announcement
                    // happens after the new items are laid out.
                    InvalidateData();
                    AccessibilityHelper.AnnounceAccessibility(this);
                })
            );

            Disposables.Add(
                this.WhenAnyValue(x => x.ViewModel.SelectedIndex)
                .WhereNotNull()
                .Subscribe(index => UpdateIndex(index))
            );

            Disposables.Add
            (
                completeButton.Events().Clicked.Subscribe(args => {
                        AnalyticsHelper.TrackEvent(new AnalyticsEvent(AnalyticsEventName.OnboardingPage, AnalyticsConstants.FinishButtonTracking));
                    } ));
        }

        /// <summary>
        /// Each entry records the last state a dot was animated to, 1 for selected and 0 for not.
        /// The lone -1 is only a placeholder, since InvalidateData replaces the array with one
        /// sized to the list.
        /// </summary>
        int[] currentDots = new int[] { -1 };

        private void InvalidateData()
        {
            //---------------------------------------------------------
            // Setup the Highlights Carousel
            //---------------------------------------------------------
            if (ViewModel.Highlights == null)
                return;

            // A fresh array is all zeros, so every new dot counts as unselected. The next
            // UpdateIndex then animates only the selected dot.
            currentDots = new int[ViewModel.Highlights.Count];
            dots.Children.Clear();

            var count = ViewModel.Highlights.Count;
            for (int i = 0; i < count; i++)
            {

                // Each dot is 10 by 10. Android gets square corners and no border, other platforms
                // get radius 5 and a 1-wide border.
                var dot = new Controls.RoundedBoxView
                {
                    HeightRequest = 10,
                    WidthRequest = 10,
                    CornerRadius =
                    Device.RuntimePlatform == Device.Android ? 0 : 5,
                    BorderThickness =
                    Device.RuntimePlatform == Device.Android ? 0 : 1
                };

                // The path is built from names and resolves to Highlights.TextColor on the page's
                // binding context.
                dot.SetBinding(Controls.RoundedBoxView.BorderColorProperty,
                    nameof(ViewModel.Highlights) + "." + nameof(ViewModel.Highlights.TextColor));

                dots.Children.Add(dot);
            }
            
            // The recognizer is added to swipeGrid only once, so reloading Highlights keeps a
            // single Swiped handler.
            if (SwipeRecognizer != null)
                return;
            SwipeRecognizer = new SwipeGestureRecognizer() { Direction = SwipeDirection.Left | SwipeDirection.Right, Threshold = 100 };
            SwipeRecognizer.Swiped += Event_Swiped;
          
            swipeGrid.GestureRecognizers.Add(SwipeRecognizer);
        }

        void UpdateIndex(int index)
        {
            if (ViewModel.Highlights == null || ViewModel.Highlights.Count == 0)
                return;

            // make sure the index is in the valid range
            index = Clamp(index, 0, ViewModel.Highlights.Count - 1);

            //get it back
            ViewModel.SelectedIndex = index;

            //update highlight item info
            heroImage.Source = ViewModel.Highlights[index].ImageUri;
            iconImage.Source = ViewModel.Highlights[index].IconUri;
            Console.WriteLine("Accessibility >> Highlights >> index: "+index);
            // With 4 items, index 3 gives 3 + 1 == 4, so the text becomes "Close". Index 1 gives
            // "Next".
            int skipButtonValue = index + 1;
            skipButton.Text = (ViewModel.Highlights.Count == skipButtonValue) ?  "Close":"Next";

            int btnLblValue = index + 1;
            // With 4 items, the last page gets "Close page 1 of 4" and index 1 gets "Skip to page
            // 2 of 4".
            skipButton.AccessibilityHint = (skipButton.Text == "Close") ? ("Close page 1 of " + ViewModel.Highlights.Count) : "Skip to page " + btnLblValue + " of " + ViewModel.Highlights.Count;

            //pagination
            if (dots.Children == null)
                return;

            for (int i = 0; i < ViewModel.Highlights.Count; i++)
            {
                var enabled = i == index;
                // Only dots whose state differs from currentDots are animated. For example, moving
                // from 1 to 2 animates only dots 1 and 2.
                if ((enabled ? 1 : 0) != currentDots[i])
                {
                    var newColor = enabled ? Color.White : Color.Transparent;
                    var dotIndex = i;
                    // The callback value runs from 0 to the target alpha and is passed as the alpha,
                    // so the fade goes from clear to the target colour.
                    var animation = new Animation((m) => ((Controls.RoundedBoxView)dots.Children[dotIndex])
                    .Color = Color.FromRgba(newColor.R, newColor.G, newColor.B, (Double)m),
                        0,
                        newColor.A,
                        Easing.Linear);

                    // The state is recorded before the animation starts, so a fast later call
                    // compares against the target rather than the mid-fade colour.
                    currentDots[i] = enabled ? 1 : 0;
                    // The name is unique per dot, so a new fade on the same dot replaces the
                    // running one. It steps every 16 ms over 180 ms.
                    dots.Children[i].Animate
                    (string.Format("backgroundcolor_{0}", i),
                    animation,
                    16,
                    180,
                    Easing.Linear);
                }
            }

        }

        /// <summary>
        /// A left swipe moves forward and a right swipe moves back. Other directions only reach the
        /// range check.
        /// </summary>
        private void Event_Swiped (object sender, SwipedEventArgs e) {
            if(e.Direction == SwipeDirection.Left)
            {
                AnalyticsHelper.TrackEvent(new AnalyticsEvent(AnalyticsEventName.OnboardingPage, AnalyticsConstants.ForwardSwipeTracking));
                ViewModel.SelectedIndex++;
            }
            else if (e.Direction == SwipeDirection.Right)
            {
                AnalyticsHelper.TrackEvent(new AnalyticsEvent(AnalyticsEventName.OnboardingPage, AnalyticsConstants.BackSwipeTracking));
                ViewModel.SelectedIndex--;
            }


            // The direct call runs only for an index inside the list. The SelectedIndex
            // subscription also reacts to the change and clamps it.
            if (ViewModel.SelectedIndex >= 0 && ViewModel.SelectedIndex < ViewModel.Highlights.Count)
                UpdateIndex(ViewModel.SelectedIndex);
            
        }
    }
}
