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
                    // The dots are rebuilt before announcing, so the page is ready when it is read
                    // out.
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
        /// The single -1 differs from both 0 and 1, so the first pass lights or clears every dot it
        /// reaches.
        /// </summary>
        int[] currentDots = new int[] { -1 };

        private void InitializeComponent()
        {
            Resources = new ResourceDictionary { MergedWith = typeof(Themes.Default) };
            this.SetAppThemeColor(BackgroundColorProperty, ThemeColor("light-background"), ThemeColor("dark-background"));

            swipeGrid = new Grid();
            swipeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            swipeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            swipeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            swipeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            swipeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            swipeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // full-page background
            backgroundImage = new Image { Aspect = Aspect.AspectFill };
            AutomationProperties.SetIsInAccessibleTree(backgroundImage, false);
            Grid.SetRow(backgroundImage, 0);
            Grid.SetRowSpan(backgroundImage, 6);
            swipeGrid.Children.Add(backgroundImage);

            skipButton = new Button
            {
                AutomationId = "skipButton",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Button)),
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Margin = OnPlatformValue(new Thickness(12, 24, 12, 0), new Thickness(12, 0))
            };
            skipButton.SetAppThemeColor(Button.TextColorProperty, ThemeColor("light-text"), ThemeColor("dark-text"));
            Grid.SetRow(skipButton, 0);
            swipeGrid.Children.Add(skipButton);

            iconImage = new Image
            {
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 100,
                WidthRequest = 100
            };
            Grid.SetRow(iconImage, 1);
            swipeGrid.Children.Add(iconImage);

            var headerLabel = new Label
            {
                Margin = new Thickness(24, 0),
                FontSize = (double)((IMarkupExtension)new Controls.FontSizeExtension { Source = "ExtraLarge" }).ProvideValue(null),
                FontFamily = "NunitoBold",
                HorizontalOptions = LayoutOptions.Center
            };
            headerLabel.SetAppThemeColor(Label.TextColorProperty, ThemeColor("light-header"), ThemeColor("dark-header"));
            headerLabel.SetBinding(Label.TextProperty, "Header");
            headerLabel.SetBinding(AutomationProperties.NameProperty, "AccessibleDescription");
            Grid.SetRow(headerLabel, 2);
            swipeGrid.Children.Add(headerLabel);

            var descriptionLabel = new Label
            {
                Margin = new Thickness(24, 12),
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            descriptionLabel.SetAppThemeColor(Label.TextColorProperty, ThemeColor("light-text"), ThemeColor("dark-text"));
            descriptionLabel.SetBinding(Label.TextProperty, "Description");
            AutomationProperties.SetIsInAccessibleTree(descriptionLabel, true);
            Grid.SetRow(descriptionLabel, 3);
            swipeGrid.Children.Add(descriptionLabel);

            heroImage = new Image
            {
                Margin = new Thickness(24, 12),
                VerticalOptions = LayoutOptions.Start
            };
            AutomationProperties.SetIsInAccessibleTree(heroImage, false);
            Grid.SetRow(heroImage, 4);
            swipeGrid.Children.Add(heroImage);

            // pagination dots
            dots = new StackLayout
            {
                Margin = new Thickness(10, 20),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            dot1 = CreateDot();
            dots.Children.Add(dot1);
            dot2 = CreateDot();
            dots.Children.Add(dot2);
            dot3 = CreateDot();
            dots.Children.Add(dot3);
            dot4 = CreateDot();
            dots.Children.Add(dot4);
            dot5 = CreateDot();
            dots.Children.Add(dot5);
            dot6 = CreateDot();
            dots.Children.Add(dot6);
            dot7 = CreateDot();
            dots.Children.Add(dot7);
            dot8 = CreateDot();
            dots.Children.Add(dot8);
            dot9 = CreateDot();
            dots.Children.Add(dot9);
            Grid.SetRow(dots, 5);
            swipeGrid.Children.Add(dots);

            completeButton = new Button
            {
                AutomationId = "completeButton",
                Text = "Got it!",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false,
                Style = (Style)FindResource("ButtonStyle"),
                Margin = OnPlatformValue(new Thickness(24, 0, 24, 24), new Thickness(24, 0, 24, 12))
            };
            Grid.SetRow(completeButton, 5);
            swipeGrid.Children.Add(completeButton);

            Content = swipeGrid;
        }

        Controls.RoundedBoxView CreateDot()
        {
            var dot = new Controls.RoundedBoxView
            {
                WidthRequest = 10,
                HeightRequest = 10,
                BorderThickness = OnPlatformValue(1, 0),
                CornerRadius = OnPlatformValue(new CornerRadius(5), new CornerRadius(0))
            };
            dot.SetAppThemeColor(Controls.RoundedBoxView.BorderColorProperty, ThemeColor("light-header"), ThemeColor("dark-header"));
            return dot;
        }

        object FindResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
                return value;

            // Page resources are checked first, then application resources. A missing key, or no
            // current application, gives null.
            return Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>
        /// Keys that are missing or not a Color fall back to Color.Default.
        /// </summary>
        Color ThemeColor(string key) => FindResource(key) is Color color ? color : Color.Default;

        static T OnPlatformValue<T>(T iOS, T android)
        {
            if (Device.RuntimePlatform == Device.iOS)
                return iOS;
            if (Device.RuntimePlatform == Device.Android)
                return android;
            // Platforms other than iOS and Android get default(T), such as 0 or an empty
            // Thickness.
            return default(T);
        }

        private void InvalidateData()
        {
            //---------------------------------------------------------
            // Setup the Highlights Carousel
            //---------------------------------------------------------
            if (ViewModel.Highlights == null)
                return;

            // Holds 1 for the lit dot and 0 for the others, so UpdateIndex animates only dots
            // whose state changes. Its length must match Highlights.Count, which UpdateIndex uses
            // to index into it and into dots.Children.
            currentDots = new int[ViewModel.Highlights.Count];
            dots.Children.Clear();

            var count = ViewModel.Highlights.Count;
            for (int i = 0; i < count; i++)
            {

                var dot = new Controls.RoundedBoxView
                {
                    HeightRequest = 10,
                    WidthRequest = 10,
                    CornerRadius =
                    Device.RuntimePlatform == Device.Android ? 0 : 5,
                    BorderThickness =
                    Device.RuntimePlatform == Device.Android ? 0 : 1
                };

                dot.SetBinding(Controls.RoundedBoxView.BorderColorProperty,
                    nameof(ViewModel.Highlights) + "." + nameof(ViewModel.Highlights.TextColor));

                dots.Children.Add(dot);
            }
            
            // Each call adds another recognizer to swipeGrid, so reloading Highlights adds one
            // more Swiped handler each time.
            SwipeRecognizer = new SwipeGestureRecognizer() { Direction = SwipeDirection.Left | SwipeDirection.Right, Threshold = 1000 };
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
            int skipButtonValue = index + 1;
            // On the last page the same button closes instead of moving on. For example, index 3
            // of 4 gives "Close".
            skipButton.Text = (ViewModel.Highlights.Count == skipButtonValue) ?  "Close":"Next";

            int btnLblValue = index + 1;
            // The hint depends on the button text, so it must be set after the text above.
            skipButton.AccessibilityHint = (skipButton.Text == "Close") ? ("Close page 1 of " + ViewModel.Highlights.Count) : "Skip to page " + btnLblValue + " of " + ViewModel.Highlights.Count;

            //pagination
            if (dots.Children == null)
                return;

            for (int i = 0; i < ViewModel.Highlights.Count; i++)
            {
                var enabled = i == index;
                // Skipping dots already in the wanted state avoids restarting their fade on every
                // index update.
                if ((enabled ? 1 : 0) != currentDots[i])
                {
                    var newColor = enabled ? Color.White : Color.Transparent;
                    // Copied into a local so the animation callback uses this dot and not the loop
                    // variable's later value.
                    var dotIndex = i;
                    // The callback value runs from 0 to 255 and is passed as the alpha, so the
                    // fade goes from clear to the target colour.
                    var animation = new Animation((m) => ((Controls.RoundedBoxView)dots.Children[dotIndex])
                    .Color = Color.FromRgba(newColor.R, newColor.G, newColor.B, (Double)m),
                        0,
                        255,
                        Easing.Linear);

                    currentDots[i] = enabled ? 1 : 0;
                    // The name is per dot, so a new fade on the same dot replaces the running one
                    // while other dots animate on their own. The rate is 16 ms and the length is
                    // 180 ms.
                    dots.Children[i].Animate
                    (string.Format("backgroundcolor_{0}", i),
                    animation,
                    16,
                    180,
                    Easing.Linear);
                }
            }

        }

        private void Event_Swiped (object sender, SwipedEventArgs e) {
            if(e.Direction == SwipeDirection.Left)
            {
                AnalyticsHelper.TrackEvent(new AnalyticsEvent(AnalyticsEventName.OnboardingPage, AnalyticsConstants.ForwardSwipeTracking));
                // The index may step past either end here. The range check below skips the update
                // then, and UpdateIndex clamps it when it runs through the SelectedIndex
                // subscription.
                ViewModel.SelectedIndex++;
            }
            else if (e.Direction == SwipeDirection.Right)
            {
                AnalyticsHelper.TrackEvent(new AnalyticsEvent(AnalyticsEventName.OnboardingPage, AnalyticsConstants.BackSwipeTracking));
                ViewModel.SelectedIndex--;
            }


            if (ViewModel.SelectedIndex >= 0 && ViewModel.SelectedIndex < ViewModel.Highlights.Count)
                UpdateIndex(ViewModel.SelectedIndex);
            
        }
    }
}
