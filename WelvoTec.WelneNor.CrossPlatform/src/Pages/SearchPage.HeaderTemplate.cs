/*
 * Builds the section-header template for the search page's list: each header is a 60-unit-high
 * cell holding a two-column grid with a theme-dependent background. The title label's size depends
 * on the platform, and a clear button sits in the narrow right column. Tapping the row raises the
 * page's header-tap handler, and clicking the button raises its clear handler. The button's
 * visibility and spoken name come from converters bound to the header's own binding context.
 */
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
using ReactiveUI;
using System;
using System.Reactive.Linq;
using WelvoTec.WelneNor.CrossPlatform.Controls;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelvoTec.WelneNor.CrossPlatform.Pages
{
    public partial class SearchPage : BaseRxContentPage<SearchViewModel>, IModalPage
    {
        #region DataTemplates
        /// <summary>
        /// The factory runs once per header created, so every header gets fresh views and its own
        /// handler subscriptions.
        /// </summary>
        DataTemplate LoadDataTemplate() => new DataTemplate(() =>
        {
            var headerCell = new ViewCell
            {
                Height = 60
            };
            AutomationProperties.SetIsInAccessibleTree(headerCell, false);

            // Star widths split the row 4:1, so on a 300-unit-wide list the title column gets 240
            // and the button column 60.
            var root = new Grid()
            {
                ColumnDefinitions = new ColumnDefinitionCollection()
                {
                          new ColumnDefinition
                          {
                              Width = new GridLength(4, GridUnitType.Star)
                          },
                          new ColumnDefinition
                          {
                              Width = new GridLength(1.0, GridUnitType.Star)
                          }
                      }
            };

            root.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)GetResource("light-background-alt"), (Color)GetResource("dark-background-card"));

            var tapGestureRecognizer = new TapGestureRecognizer();

            // The recognizer sits on the grid, so a tap anywhere in the header reaches the handler
            // unless the button takes it.
            tapGestureRecognizer.Tapped += Handle_HeaderItemTapped;

            root.GestureRecognizers.Add(tapGestureRecognizer);

            var headerTitleLabel = new Label
            {
                Style = (Style)Resources["headerTitleLabel"],
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
            };
            AutomationProperties.SetIsInAccessibleTree(headerTitleLabel, true);
            var headerTitleLabelLarge = new Label
            {
                Style = (Style)Resources["headerTitleLabel"],
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };
            AutomationProperties.SetIsInAccessibleTree(headerTitleLabelLarge, true);
            // Only one label is used per platform: Micro on iOS, Small on Android. With no column
            // set, it stays in column 0.
            root.Children.Add(new OnPlatform<View>
            {
                iOS = headerTitleLabel,
                Android = headerTitleLabelLarge
            });

            var clearButton = new ExtendedButton()
            {
                Style = (Style)GetResource("ListHeaderClearButton")
            };
            Grid.SetColumn(clearButton, 1);
            AutomationProperties.SetIsInAccessibleTree(clearButton, true);
            clearButton.Clicked += Handle_ClearClicked;

            clearButton.SetAppThemeColor(ExtendedButton.TextColorProperty, (Color)GetResource("light-text"), (Color)GetResource("dark-text"));

            // Path "." binds to the header's binding context itself; the converter decides
            // visibility, given RecentSearch as its parameter.
            clearButton.SetBinding(Grid.IsVisibleProperty, new Binding { Converter = GetResource("SearchItemHeaderClearConverter") as IValueConverter, ConverterParameter = SearchItemType.RecentSearch, Path = "." });
            // The screen-reader name is produced by a converter from the same context, with
            // "Clear" as its parameter.
            clearButton.SetBinding(AutomationProperties.NameProperty, new Binding { Converter = GetResource("SearchItemHeaderClearAccessibilityConverter") as IValueConverter, ConverterParameter = "Clear", Path = "." });

            root.Children.Add(clearButton);



            headerCell.View = root;

            return headerCell;
        });
        #endregion
    }
}
