/*
 * Builds the item template for an itinerary stop: a grid layering a blank stop icon, a tinted icon
 * bound to the item's Color, and a label bound to its Description, with light and dark text
 * colours looked up through FindResource.
 */
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Pages
{
    public partial class PlanItinerarySheetItemView
    {
        DataTemplate CreateStopItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Padding = new Thickness(7, 0, 0, 0)
                };

                var blankIcon = new Image
                {
                    Source = ImageSource.FromFile("ico_stop_medium_blank.png"),
                    HorizontalOptions = LayoutOptions.Start
                };
                // No row or column is set, so every child shares the grid's single cell; adding
                // order sets drawing order, putting the tinted icon over the blank one.
                grid.Children.Add(blankIcon);

                var stopIcon = new Imports.TintedImage.TintedImage
                {
                    Source = ImageSource.FromFile("ico_stop_medium_generic.png"),
                    HorizontalOptions = LayoutOptions.Start
                };
                stopIcon.SetBinding(Imports.TintedImage.TintedImage.TintColorProperty, new Binding("Color"));
                grid.Children.Add(stopIcon);

                var descriptionLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center
                };
                descriptionLabel.SetBinding(Label.TextProperty, new Binding("Description"));
                // Both resources are resolved each time an item is built; a missing key yields
                // null.
                descriptionLabel.SetOnAppTheme<object>(Label.TextColorProperty, FindResource("light-text"), FindResource("dark-text"));
                AutomationProperties.SetIsInAccessibleTree(descriptionLabel, true);
                grid.Children.Add(descriptionLabel);

                return grid;
            });
        }

        object FindResource(string key)
        {
            // The view's own resources are checked first, so they take precedence over
            // application-wide ones.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
