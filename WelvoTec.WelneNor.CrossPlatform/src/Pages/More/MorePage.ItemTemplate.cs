/*
 * Builds the row template for the More page list. Each item becomes an accessible cell holding a
 * three-column grid with a bound icon, a bound title and a caret that changes with the theme. The
 * bindings expect each item to expose Icon, Title, AccessibilityLabel and AccessibilityHelptext
 * properties. Colours and the caret image switch between light and dark variants with the app
 * theme.
 */
using WelvoTec.WelneNor.CrossPlatform.Controls;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Pages.More
{
    public partial class MorePage
    {
        private DataTemplate LoadDataTemplate()
        {
            // The factory runs for each realized cell, so every row gets its own controls instead
            // of sharing instances.
            return new DataTemplate(() =>
            {
                var cell = new ExtendedViewCell();
                // The cell itself is the accessible element, and its name and help text come from
                // the bound item.
                AutomationProperties.SetIsInAccessibleTree(cell, true);
                cell.SetBinding(ExtendedViewCell.AccessibleNameProperty, "AccessibilityLabel");
                cell.SetBinding(ExtendedViewCell.AccessibleHelpTextProperty, "AccessibilityHelptext");

                // The columns are Auto, star and Auto, so the icon and caret take their natural
                // width and the title fills the rest.
                var grid = new Grid
                {
                    Style = (Style)Application.Current.Resources["ListItemStyle"],
                    ColumnSpacing = 12,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") },
                        new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") },
                        new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") },
                    },
                };
                grid.SetAppThemeColor(
                    VisualElement.BackgroundColorProperty,
                    (Color)FindResource("light-background"),
                    (Color)FindResource("dark-background"));

                var image = new Image();

                image.SetBinding(Image.SourceProperty, "Icon");
                image.Style = (Style)Application.Current.Resources["ListItemLeftImage"];
                image.WidthRequest = 24;
                // No column is set, so the icon stays in column 0.
                grid.Children.Add(image);

                var label = new Label();
                Grid.SetColumn(label, 1);
                label.SetBinding(Label.TextProperty, "Title");
                label.SetAppThemeColor(
                    Label.TextColorProperty,
                    (Color)FindResource("light-text"),
                    (Color)FindResource("dark-text"));

                label.VerticalOptions = LayoutOptions.Center;
                label.HorizontalOptions = LayoutOptions.FillAndExpand;
                // Long titles are cut at the end with an ellipsis instead of wrapping.
                label.LineBreakMode = LineBreakMode.TailTruncation;
                label.FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("Medium");
                // The label is hidden from the accessibility tree so a screen reader announces
                // only the cell's bound name, not the title a second time.
                AutomationProperties.SetIsInAccessibleTree(label, false);
                grid.Children.Add(label);

                var arrowImage = new Image();
                // The caret is not bound, so every row shows the same arrow.
                arrowImage.SetOnAppTheme<ImageSource>(Image.SourceProperty, "btn_caret_light.png", "btn_caret_dark.png");

                Grid.SetColumn(arrowImage, 2);
                arrowImage.HorizontalOptions = LayoutOptions.End;
                arrowImage.VerticalOptions = LayoutOptions.Center;
                grid.Children.Add(arrowImage);

                cell.View = grid;
                return cell;
            });
        }
    }
}
