using WelvoTec.WelneNor.CrossPlatform.Controls;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Pages.Common {
    public partial class DisruptionListPage {
        /// <summary>
        /// Builds the per-route group: a bold route-code heading followed by a repeater of that
        /// route's notices. The DataTemplate factory runs once per group, so each group gets its
        /// own controls.
        /// </summary>
        private DataTemplate CreateRouteServiceNoticesTemplate() {
            return new DataTemplate(() => {
                var stack = new StackLayout();

                var routeLabel = new Label {
                    FontAttributes = FontAttributes.Bold,
                    Margin = new Thickness(20, 0, 0, 10)
                };
                routeLabel.SetBinding(Label.TextProperty, "RouteCode");
                routeLabel.SetOnAppTheme(Label.TextColorProperty, FindResource("light-text-alt"), FindResource("dark-header"));
                // The heading collapses when RouteCode is null or empty, so a group without a code
                // shows only its notices.
                routeLabel.SetBinding(VisualElement.IsVisibleProperty, "RouteCode", converter: (IValueConverter)FindResource("NotNullOrEmptyConverter"));
                stack.Children.Add(routeLabel);

                var serviceNoticeRepeater = new RepeaterControl { StyleId = "ServiceNoticeRepeater" };
                serviceNoticeRepeater.SetBinding(RepeaterControl.ItemsSourceProperty, "RoutesWithServiceNotices");
                serviceNoticeRepeater.SetValue(RepeaterControl.ItemTemplateProperty, CreateServiceNoticeTemplate());
                stack.Children.Add(serviceNoticeRepeater);

                return stack;
            });
        }

        /// <summary>
        /// Page resources take precedence; otherwise falls back to application resources, where a
        /// missing key throws.
        /// </summary>
        private object FindResource(string key) {
            if (Resources != null && Resources.TryGetValue(key, out var value)) {
                return value;
            }
            return Application.Current.Resources[key];
        }
    }
}
