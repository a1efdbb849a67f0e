/*
 * Builds the highlights page in code as a six-row grid. A full-page background image spans every
 * row, and above it sit a skip button, an icon, a header and description bound to "Header" and
 * "Description", and a hero image that fills the stretching row. Nine pagination dots and a hidden
 * complete button share the last row. Colors come from theme keys, looked up first in page
 * resources and then in application resources. Margins and dot shapes differ between iOS and
 * Android.
 */
using WelvoTec.WelneNor.CrossPlatform.Gestures;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.More;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelvoTec.WelneNor.CrossPlatform.Pages.More
{
	public partial class HighlightsPage : BaseRxContentPage<HighlightsViewModel>, ISwipeCallback
	{
        Grid swipeGrid;
        Image backgroundImage, iconImage, heroImage;
        Button skipButton, completeButton;
        StackLayout dots;
        Controls.RoundedBoxView dot1, dot2, dot3, dot4, dot5, dot6, dot7, dot8, dot9;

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

        /// <summary>
        /// Each dot is 10 by 10. On iOS a corner radius of 5, half the size, makes it a circle with
        /// a 1-unit border. On Android it stays a borderless square.
        /// </summary>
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
	}
}
