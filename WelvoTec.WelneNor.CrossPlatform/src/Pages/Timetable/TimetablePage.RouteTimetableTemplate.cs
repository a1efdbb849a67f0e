/*
 * Builds the row template for a route timetable list in code. Each row is a ViewCell holding a
 * six-column grid: a favourite marker, a tappable stop name, three tappable trip times and a
 * bottom divider. Text, visibility, commands and command parameters are all bound by path against
 * the row's binding context. Every colour is resolved through GetColorResource and applied as a
 * light/dark pair, so the row follows the app theme.
 */
using System.Reactive;
using System.Reactive.Disposables;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Timetable;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamvvm;

namespace WelvoTec.WelneNor.CrossPlatform.Pages.Timetable
{
    public partial class TimetablePage : BaseRxContentPage<TimetableViewModel>
    {
        /// <summary>
        /// The factory lambda runs for each cell the list creates, so every row gets its own grid,
        /// views and tap recognizers. Colour resources are looked up again on each call.
        /// </summary>
        private DataTemplate LoadDataTemplate() => new DataTemplate(() =>
        {
            // Binds Command, and CommandParameter only when a path is given, both against the row
            // item. StopCommand taps pass no parameter path, so CommandParameter keeps its default
            // value.
            TapGestureRecognizer CreateTap(string commandPath, string parameterPath = null)
            {
                var tap = new TapGestureRecognizer();
                tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
                if (parameterPath != null)
                    tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, parameterPath);
                return tap;
            }

            // Column widths are 20 for the favourite marker, star for the stop name, three 70-unit
            // trip columns and a 5-unit gutter. On a 360-wide row the stop name gets 360 - 20 -
            // 210 - 5 = 125. Zero spacing lets the column backgrounds touch.
            var grid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("20")},
                    new ColumnDefinition {Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*")},
                    new ColumnDefinition {Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("70")},
                    new ColumnDefinition {Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("70")},
                    new ColumnDefinition {Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("70")},
                    new ColumnDefinition {Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("5")},
                },
            };
            grid.SetAppThemeColor(VisualElement.BackgroundColorProperty, GetColorResource("light-background"), GetColorResource("dark-background"));

            var favouriteBackground = new BoxView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            favouriteBackground.SetAppThemeColor(VisualElement.BackgroundColorProperty, GetColorResource("light-background"), GetColorResource("dark-background"));
            // Children draw in the order they are added, so each background box is added before
            // the view that sits over it in the same column.
            Grid.SetColumn(favouriteBackground, 0);
            grid.Children.Add(favouriteBackground);

            var favouriteIcon = new Image
            {
                HorizontalOptions = LayoutOptions.Center,
            };
            // A separate image file is chosen for each theme, matching the theme-dependent colours
            // elsewhere in the row.
            favouriteIcon.SetOnAppTheme<ImageSource>(Image.SourceProperty, "ico_favourite_small_light.png", "ico_favourite_small_dark.png");
            // Only the icon is hidden when IsFavourite is false; the column-0 background stays, so
            // the column keeps its width and colour.
            favouriteIcon.SetBinding(VisualElement.IsVisibleProperty, "IsFavourite");
            // The icon is excluded from the accessibility tree.
            AutomationProperties.SetIsInAccessibleTree(favouriteIcon, false);//No need for voice over to inform about the favourite status
            Grid.SetColumn(favouriteIcon, 0);
            grid.Children.Add(favouriteIcon);

            // The box requests 50 units of height and carries its own tap. This makes the whole
            // stop column a tap target, not just the label's text.
            var stopBackground = new BoxView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 50,
                GestureRecognizers = { CreateTap("StopCommand") },
            };
            stopBackground.SetAppThemeColor(VisualElement.BackgroundColorProperty, GetColorResource("light-background"), GetColorResource("dark-background"));
            Grid.SetColumn(stopBackground, 1);
            grid.Children.Add(stopBackground);

            var stopName = new Label
            {
                StyleId = "stopName",
                HorizontalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 0, 5, 0),
                GestureRecognizers = { CreateTap("StopCommand") },
            };
            // The label shows the item's StopName, and the tap on it runs the same StopCommand as
            // the background behind it.
            stopName.SetBinding(Label.TextProperty, ".StopName");
            stopName.SetAppThemeColor(Label.TextColorProperty, GetColorResource("light-link"), GetColorResource("dark-text"));
            Grid.SetColumn(stopName, 1);
            grid.Children.Add(stopName);

            // Trip columns 1 and 3 use the alternate background at half opacity, while column 2
            // uses the plain background. This gives alternating shading across the three time
            // columns.
            var trip1Background = new BoxView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Opacity = 0.5,
                GestureRecognizers = { CreateTap("TripCommand", ".Trip1Id") },
            };
            trip1Background.SetAppThemeColor(VisualElement.BackgroundColorProperty, GetColorResource("light-background-alt"), GetColorResource("dark-background-card"));
            Grid.SetColumn(trip1Background, 2);
            grid.Children.Add(trip1Background);

            var trip1 = new Label
            {
                StyleId = "trip1",
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                GestureRecognizers = { CreateTap("TripCommand", ".Trip1Id") },
            };
            // Shows the first trip's time; the matching Trip1Id is what TripCommand receives.
            trip1.SetBinding(Label.TextProperty, ".Trip1Time");
            trip1.SetAppThemeColor(Label.TextColorProperty, GetColorResource("light-link"), GetColorResource("dark-text"));
            Grid.SetColumn(trip1, 2);
            grid.Children.Add(trip1);

            var trip2Background = new BoxView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                GestureRecognizers = { CreateTap("TripCommand", ".Trip2Id") },
            };
            trip2Background.SetAppThemeColor(VisualElement.BackgroundColorProperty, GetColorResource("light-background"), GetColorResource("dark-background"));
            Grid.SetColumn(trip2Background, 3);
            grid.Children.Add(trip2Background);

            var trip2 = new Label
            {
                StyleId = "trip2",
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                GestureRecognizers = { CreateTap("TripCommand", ".Trip2Id") },
            };
            // The second trip column pairs Trip2Time with Trip2Id, following the same pattern as
            // the first.
            trip2.SetBinding(Label.TextProperty, ".Trip2Time");
            trip2.SetAppThemeColor(Label.TextColorProperty, GetColorResource("light-link"), GetColorResource("dark-text"));
            Grid.SetColumn(trip2, 3);
            grid.Children.Add(trip2);

            var trip3Background = new BoxView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Opacity = 0.5,
                GestureRecognizers = { CreateTap("TripCommand", ".Trip3Id") },
            };
            trip3Background.SetAppThemeColor(VisualElement.BackgroundColorProperty, GetColorResource("light-background-alt"), GetColorResource("dark-background-card"));
            Grid.SetColumn(trip3Background, 4);
            grid.Children.Add(trip3Background);

            var trip3 = new Label
            {
                StyleId = "trip3",
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                GestureRecognizers = { CreateTap("TripCommand", ".Trip3Id") },
            };
            // The third trip column pairs Trip3Time with Trip3Id.
            trip3.SetBinding(Label.TextProperty, ".Trip3Time");
            trip3.SetAppThemeColor(Label.TextColorProperty, GetColorResource("light-link"), GetColorResource("dark-text"));
            Grid.SetColumn(trip3, 4);
            grid.Children.Add(trip3);

            // A height of 1 with End alignment pins a thin line to the bottom of the row.
            var divider = new BoxView
            {
                HeightRequest = 1,
                VerticalOptions = LayoutOptions.End,
            };
            divider.SetAppThemeColor(BoxView.ColorProperty, GetColorResource("light-border"), GetColorResource("dark-border"));
            // Spanning all six columns, and being added last, lets the divider draw over every
            // background box.
            Grid.SetColumnSpan(divider, 6);
            grid.Children.Add(divider);

            // The grid is returned inside a ViewCell because the list's item template produces
            // cells, not bare views.
            return new ViewCell { View = grid };
        });

        /// <summary>
        /// Resolves a colour key by checking the page resources, then the application resources,
        /// then falling back to Color.Default. A key found at page level whose value is not a Color
        /// is skipped, and the application lookup is tried next.
        /// </summary>
        private Color GetColorResource(string key)
        {
            // Resources may be null on the page, so it is checked before TryGetValue.
            if (Resources != null && Resources.TryGetValue(key, out var value) && value is Color color)
                return color;
            // Application.Current and its Resources are null-checked for the same reason.
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue) && appValue is Color appColor)
                return appColor;
            // With no match anywhere, Color.Default is returned.
            return Color.Default;
        }
    }
}
