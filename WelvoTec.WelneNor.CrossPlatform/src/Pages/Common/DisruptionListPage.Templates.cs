/*
 * Builds the page's list templates in code with Xamarin.Forms. The outer template shows a route
 * code header above a repeater of that route's notices. Each notice becomes a three-column grid
 * row: a severity icon, a title and a description, and a caret. The row sends its tap to a command
 * on the page's binding context. Style, color and size values come from FindResource, which looks
 * in the page's resources before the application's.
 */
using WelvoTec.WelneNor.CrossPlatform.Controls;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Pages.Common {
    public partial class DisruptionListPage {
        private DataTemplate CreateRouteServiceNoticesTemplate() {
            return new DataTemplate(() => {
                var stack = new StackLayout();

                var routeLabel = new Label {
                    FontAttributes = FontAttributes.Bold,
                    Margin = new Thickness(20, 0, 0, 10)
                };
                routeLabel.SetBinding(Label.TextProperty, "RouteCode");
                routeLabel.SetOnAppTheme(Label.TextColorProperty, FindResource("light-text-alt"), FindResource("dark-header"));
                // Visibility binds to the same RouteCode value through the converter resource, so
                // the header's visibility follows the route code rather than a separate flag.
                routeLabel.SetBinding(VisualElement.IsVisibleProperty, "RouteCode", converter: (IValueConverter)FindResource("NotNullOrEmptyConverter"));
                stack.Children.Add(routeLabel);

                var serviceNoticeRepeater = new RepeaterControl { StyleId = "ServiceNoticeRepeater" };
                serviceNoticeRepeater.SetBinding(RepeaterControl.ItemsSourceProperty, "RoutesWithServiceNotices");
                // The notice template is created inside the outer factory, so each generated route
                // group gets its own DataTemplate instance.
                serviceNoticeRepeater.SetValue(RepeaterControl.ItemTemplateProperty, CreateServiceNoticeTemplate());
                stack.Children.Add(serviceNoticeRepeater);

                return stack;
            });
        }

        private DataTemplate CreateServiceNoticeTemplate() => new DataTemplate(CreateNoticeItemView);

        private Grid CreateNoticeItemView()
        {
            var grid = new Grid
            {
                Style = (Style)FindResource("ListItemStyle"),
                ColumnSpacing = 12,
                Margin = new Thickness(-1, -5, 0, 0)
            };
            grid.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                (Color)FindResource("light-background"),
                (Color)FindResource("dark-background"));

            var tapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            // The row's binding context is the notice item, so the command path is resolved
            // against the page itself (source: this) to reach its view model's command.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ServiceNoticeTappedCommand", source: this));
            // Binding "." passes the tapped notice item itself as the command parameter.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            grid.GestureRecognizers.Add(tapGesture);

            // Columns are icon (Auto), text (Star, takes the remaining width) and caret (Auto).
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var severityImage = new Image { Style = (Style)FindResource("ListItemLeftImage") };
            severityImage.SetBinding(Image.SourceProperty, new Binding("NoticeSeverity", converter: (IValueConverter)FindResource("SeverityToImageConverter")));

            var iconContainer = new ContentView
            {
                StyleId = "iconContainer",
                MinimumWidthRequest = (double)FindResource("min-list-icon-size"),
                MinimumHeightRequest = (double)FindResource("min-list-icon-size"),
                Content = severityImage
            };
            // No column is set here, so the icon container sits in the default column 0.
            grid.Children.Add(iconContainer);

            var textStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(-6, 0, 0, 0)
            };
            Grid.SetColumn(textStack, 1);

            // Both theme colors are looked up once per row and shared by the title and description
            // labels.
            var lightText = (Color)FindResource("light-text");
            var darkText = (Color)FindResource("dark-text");

            var titleLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                LineBreakMode = LineBreakMode.TailTruncation
            };
            titleLabel.SetBinding(Label.TextProperty, "Title");
            titleLabel.SetAppThemeColor(Label.TextColorProperty, lightText, darkText);
            // The screen-reader name comes from AccessibleDescription rather than the visible
            // title text.
            titleLabel.SetBinding(AutomationProperties.NameProperty, "AccessibleDescription");
            textStack.Children.Add(titleLabel);

            var descriptionLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                LineBreakMode = LineBreakMode.TailTruncation
            };
            descriptionLabel.SetBinding(Label.TextProperty, "Description");
            descriptionLabel.SetAppThemeColor(Label.TextColorProperty, lightText, darkText);
            // The description is kept out of the accessibility tree, so screen readers announce
            // the row through the title's accessible name alone.
            AutomationProperties.SetIsInAccessibleTree(descriptionLabel, false);
            textStack.Children.Add(descriptionLabel);

            grid.Children.Add(textStack);

            var caretImage = new Image { Style = (Style)FindResource("ListItemRightImage") };
            Grid.SetColumn(caretImage, 2);
            caretImage.SetOnAppTheme<ImageSource>(Image.SourceProperty, "btn_caret_light.png", "btn_caret_dark.png");
            grid.Children.Add(caretImage);

            // With zero opacity this spacer takes up layout space without being seen. Spanning all
            // three columns, it gives the row a minimum height from the min-cell-height resource.
            var heightSpacer = new BoxView
            {
                HeightRequest = (double)FindResource("min-cell-height"),
                Opacity = 0
            };
            Grid.SetColumnSpan(heightSpacer, 3);
            grid.Children.Add(heightSpacer);

            return grid;
        }

        /// <summary>
        /// Page-level Resources take precedence; a key missing there falls through to the
        /// application dictionary's indexer.
        /// </summary>
        private object FindResource(string key) {
            if (Resources != null && Resources.TryGetValue(key, out var value)) {
                return value;
            }
            return Application.Current.Resources[key];
        }
    }
}
