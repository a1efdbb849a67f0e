/*
 * Builds the search page's view tree in code. A two-row grid places a 60-unit search bar strip
 * above a list whose header holds a recent-searches title and a current-location shortcut.
 * InitializeComponent creates every control and registers it in the page's name scope. It then
 * sets up the resources, and only after that styles the controls with light and dark colours.
 * Those colours are looked up first in the page's resources and then in the application's. The
 * control fields stay null until InitializeComponent has run, so any handler or binding that
 * touches them depends on it having run first.
 */
using System;
using WelvoTec.WelneNor.CrossPlatform.Controls;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace WelvoTec.WelneNor.CrossPlatform.Pages
{
    /// <summary>
    /// The page's controls and their layout, built in code.
    /// </summary>
    public partial class SearchPage
    {
        #region Ux Constants

        private const uint ANIMATION_DURATION = 200;
        /// <summary>
        /// Height of the pink underline, which sits at the bottom of the Cancel button's cell.
        /// </summary>
        private const double BOX_VIEW_HEIGHT = 2;
        private const double HIDDEN_OPACITY = 0;
        /// <summary>
        /// Width of the current-location icon, which sits in the 28-unit column of the list header.
        /// </summary>
        private const double ICON_WIDTH_REQUEST = 20;
        private const double MAX_SCALE_FACTOR = 1.02;
        private const double MIN_OPACITY = 0.1;
        private const double MAX_OPACITY = 0.99;
        private const double NO_SCALE_FACTOR = 1;
        private const double VISIBLE_OPACITY = 1;

        #endregion

        #region Controls

        /// <summary>
        /// Each of these is created and registered by InitializeComponent; until then they are
        /// null.
        /// </summary>
        private ListView searchList;
        private Grid listHeaderContainer;
        private Grid displayModeHeaderContainer;
        private Image currentLocationIcon;
        private Button currentLocationButton;
        private ExtendedSearchBar searchBar;
        private ExtendedButton cancelButton;
        private Label statusLabel;
        private ActivityIndicator loadingIndicator;

        #endregion

        #region Layout

        /// <summary>
        /// Any name scope already attached to the page is reused, otherwise a new one is attached,
        /// so the registered names can be found by FindByName. Resources must be in place before
        /// the first SetThemeColor call, because every colour is read from them.
        /// </summary>
        void InitializeComponent()
        {
            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);

            searchList = new ListView();
            listHeaderContainer = new Grid();
            displayModeHeaderContainer = new Grid();
            currentLocationIcon = new Image();
            currentLocationButton = new Button();
            searchBar = new ExtendedSearchBar();
            cancelButton = new ExtendedButton();
            statusLabel = new Label();
            loadingIndicator = new ActivityIndicator();

            RegisterName(nameScope, nameof(searchList), searchList);
            RegisterName(nameScope, nameof(listHeaderContainer), listHeaderContainer);
            RegisterName(nameScope, nameof(displayModeHeaderContainer), displayModeHeaderContainer);
            RegisterName(nameScope, nameof(currentLocationIcon), currentLocationIcon);
            RegisterName(nameScope, nameof(currentLocationButton), currentLocationButton);
            RegisterName(nameScope, nameof(searchBar), searchBar);
            RegisterName(nameScope, nameof(cancelButton), cancelButton);
            RegisterName(nameScope, nameof(statusLabel), statusLabel);
            RegisterName(nameScope, nameof(loadingIndicator), loadingIndicator);

            Resources = new ResourceDictionary
            {
                MergedWith = typeof(Themes.Default)
            };
            Resources.Add("headerTitleLabel", CreateHeaderTitleLabelStyle());

            SetThemeColor(this, BackgroundColorProperty, "light-background", "dark-background");

            var rootGrid = new Grid
            {
                RowSpacing = 0
            };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60) });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            SetupSearchList();
            Grid.SetRow(searchList, 1);
            rootGrid.Children.Add(searchList);

            var searchBarContainer = CreateSearchBarContainer();
            Grid.SetRow(searchBarContainer, 0);
            rootGrid.Children.Add(searchBarContainer);

            Content = rootGrid;
        }

        /// <summary>
        /// Registers the element under its field name and, unless a StyleId is already set, uses
        /// the same name as StyleId; for example, searchBar gets the StyleId "searchBar".
        /// </summary>
        static void RegisterName(INameScope nameScope, string name, Element element)
        {
            nameScope.RegisterName(name, element);

            if (element.StyleId == null)
            {
                element.StyleId = name;
            }
        }

        /// <summary>
        /// The page's own dictionary, which is merged with Themes.Default, is searched first and
        /// the application's resources second.
        /// </summary>
        object GetResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            // TryGetValue sets value to null when the key is absent, so a key missing from both
            // dictionaries returns null rather than throwing.
            Application.Current.Resources.TryGetValue(key, out value);
            return value;
        }

        /// <summary>
        /// Both keys must resolve, because unboxing a null lookup result to Color throws.
        /// </summary>
        void SetThemeColor(BindableObject target, BindableProperty property, string lightKey, string darkKey)
        {
            target.SetAppThemeColor(property, (Color)GetResource(lightKey), (Color)GetResource(darkKey));
        }

        /// <summary>
        /// Builds the style stored under headerTitleLabel. It extends ListHeaderTitleLabel and
        /// binds both the label text and the accessibility name to the bound object itself, each
        /// through its own converter. The text converter is given the string "true" as its
        /// parameter. A missing converter key casts to null, which leaves that binding without a
        /// converter.
        /// </summary>
        Style CreateHeaderTitleLabelStyle()
        {
            var style = new Style(typeof(Label))
            {
                BasedOn = (Style)GetResource("ListHeaderTitleLabel")
            };

            style.Setters.Add(new Setter
            {
                Property = Label.TextProperty,
                Value = new Binding(".", converter: (IValueConverter)GetResource("SearchItemHeaderLabelConverter"), converterParameter: "true")
            });

            style.Setters.Add(new Setter
            {
                Property = AutomationProperties.NameProperty,
                Value = new Binding(".", converter: (IValueConverter)GetResource("SearchItemHeaderAccessibilityConverter"))
            });

            return style;
        }

        void SetupSearchList()
        {
            // Group headers bind to the group object itself. With HasUnevenRows off, every row
            // uses the fixed 60-unit height.
            searchList.GroupDisplayBinding = new Binding(".");
            searchList.HasUnevenRows = false;
            searchList.RowHeight = 60;
            SetThemeColor(searchList, BackgroundColorProperty, "light-background", "dark-background");
            SetThemeColor(searchList, ListView.SeparatorColorProperty, "light-border", "dark-border");

            // Header grid layout: row 0 carries the recent-searches title across all three
            // columns. Row 1 holds the icon in the 28-unit column and the button in the remaining
            // width, and the 8-unit first column only insets the icon.
            listHeaderContainer.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            listHeaderContainer.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            listHeaderContainer.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(8) });
            listHeaderContainer.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(28) });
            listHeaderContainer.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            /* Display mode header */
            Grid.SetRow(displayModeHeaderContainer, 0);
            Grid.SetColumn(displayModeHeaderContainer, 0);
            Grid.SetColumnSpan(displayModeHeaderContainer, 3);
            SetThemeColor(displayModeHeaderContainer, BackgroundColorProperty, "light-background-alt", "dark-background-card");
            // iOS uses the Micro named size for the title and every other platform uses Small.
            displayModeHeaderContainer.Children.Add(Device.RuntimePlatform == Device.iOS
                ? CreateRecentSearchesHeaderLabel(NamedSize.Micro)
                : CreateRecentSearchesHeaderLabel(NamedSize.Small));
            listHeaderContainer.Children.Add(displayModeHeaderContainer);

            /* Current location icon */
            Grid.SetRow(currentLocationIcon, 1);
            Grid.SetColumn(currentLocationIcon, 1);
            // The icon file is chosen by the current app theme and switches when the theme
            // changes.
            currentLocationIcon.SetOnAppTheme<ImageSource>(Image.SourceProperty, "ico_location_light.png", "ico_location_dark.png");
            currentLocationIcon.WidthRequest = ICON_WIDTH_REQUEST;
            currentLocationIcon.HorizontalOptions = LayoutOptions.Start;
            var currentLocationIconTap = new TapGestureRecognizer();
            currentLocationIconTap.Tapped += Handle_CurrentLocationIconTapped;
            currentLocationIcon.GestureRecognizers.Add(currentLocationIconTap);
            listHeaderContainer.Children.Add(currentLocationIcon);

            /* Current location button */
            Grid.SetRow(currentLocationButton, 1);
            Grid.SetColumn(currentLocationButton, 2);
            currentLocationButton.Text = Strings.Search_CurrentLocation_Title;
            SetThemeColor(currentLocationButton, Button.TextColorProperty, "light-link", "dark-link");
            currentLocationButton.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Button));
            currentLocationButton.HorizontalOptions = LayoutOptions.Start;
            listHeaderContainer.Children.Add(currentLocationButton);

            searchList.Header = listHeaderContainer;
            // Rows come from a SearchItemTemplate whose parentValues holds this page. The
            // DataTemplate calls that instance's LoadDataTemplate for each row it creates.
            searchList.GroupHeaderTemplate = LoadDataTemplate();
            searchList.ItemTemplate = new DataTemplate(new SearchItemTemplate { parentValues = new object[] { this } }.LoadDataTemplate);
        }

        /// <summary>
        /// The label is placed in the accessibility tree with a spoken description that is separate
        /// from its all-caps visible text.
        /// </summary>
        Label CreateRecentSearchesHeaderLabel(NamedSize fontSize)
        {
            var label = new Label
            {
                Text = Strings.Search_RecentSearches_Title_AllCaps,
                Style = (Style)GetResource("ListHeaderTitleLabel"),
                FontSize = Device.GetNamedSize(fontSize, typeof(Label)),
                VerticalTextAlignment = TextAlignment.End
            };
            AutomationProperties.SetIsInAccessibleTree(label, true);
            AutomationProperties.SetName(label, Strings.Search_Accessibility_RecentSearches_Description);

            return label;
        }

        /// <summary>
        /// In the top strip, column 0 stretches for the search bar and column 1 sizes to the Cancel
        /// button. Row 0 is 40 units high, and row 1 sizes to its content. Android adds 12 units of
        /// top padding; iOS and other platforms add none.
        /// </summary>
        Grid CreateSearchBarContainer()
        {
            var searchBarContainer = new Grid
            {
                Padding = Device.RuntimePlatform == Device.Android ? new Thickness(0, 12, 0, 0) : new Thickness(0)
            };
            searchBarContainer.ColumnDefinitions.Add(new ColumnDefinition());
            searchBarContainer.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            searchBarContainer.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            searchBarContainer.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            /* Search bar */
            Grid.SetRow(searchBar, 0);
            Grid.SetColumn(searchBar, 0);
            SetThemeColor(searchBar, BackgroundColorProperty, "light-background", "dark-background");
            SetThemeColor(searchBar, SearchBar.TextColorProperty, "light-text", "dark-text");
            SetThemeColor(searchBar, SearchBar.PlaceholderColorProperty, "light-text-alt", "dark-text-alt");
            // The placeholder and both accessibility texts come from the binding context's
            // PlaceholderText and AccessibilityPlaceholderText, so they follow whichever page
            // model is bound.
            searchBar.SetBinding(SearchBar.PlaceholderProperty, "PlaceholderText");
            searchBar.SetValue(ExtendedSearchBar.ShouldFocusAtStartProperty, true);
            searchBar.SetBinding(AutomationProperties.NameProperty, "PlaceholderText");
            searchBar.SetBinding(AutomationProperties.HelpTextProperty, "AccessibilityPlaceholderText");
            searchBarContainer.Children.Add(searchBar);

            /* Underline */
            var underline = new BoxView
            {
                BackgroundColor = (Color)GetResource("brand-pink"),
                HeightRequest = BOX_VIEW_HEIGHT,
                VerticalOptions = LayoutOptions.End,
                Margin = Device.RuntimePlatform == Device.iOS
                    ? new Thickness(0, 0, 14, 8)
                    : Device.RuntimePlatform == Device.Android ? new Thickness(10, 0, 24, 8) : new Thickness(0)
            };
            // The underline shares cell (0,1) with the Cancel button at its bottom edge and is
            // added first, so the button draws over it. Margins are right 14 and bottom 8 on iOS,
            // left 10, right 24 and bottom 8 on Android, and zero elsewhere.
            Grid.SetRow(underline, 0);
            Grid.SetColumn(underline, 1);
            searchBarContainer.Children.Add(underline);

            /* Cancel button */
            Grid.SetRow(cancelButton, 0);
            Grid.SetColumn(cancelButton, 1);
            cancelButton.Text = "Cancel";
            SetThemeColor(cancelButton, Button.TextColorProperty, "light-text", "dark-text");
            cancelButton.Margin = new Thickness(0, 0, 14, 0);
            cancelButton.Clicked += Handle_CancelClicked;
            searchBarContainer.Children.Add(cancelButton);

            /* Status label */
            Grid.SetRow(statusLabel, 1);
            // The status label and the loading indicator share row 1, both spanning the two
            // columns and centred, so they overlap whenever both are visible.
            Grid.SetColumn(statusLabel, 0);
            Grid.SetColumnSpan(statusLabel, 2);
            statusLabel.HorizontalOptions = LayoutOptions.Center;
            SetThemeColor(statusLabel, Label.TextColorProperty, "light-text", "dark-text");
            statusLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            searchBarContainer.Children.Add(statusLabel);

            /* Loading indicator */
            Grid.SetRow(loadingIndicator, 1);
            Grid.SetColumn(loadingIndicator, 0);
            Grid.SetColumnSpan(loadingIndicator, 2);
            loadingIndicator.Style = (Style)GetResource("ActivityIndicatorStyle");
            loadingIndicator.HorizontalOptions = LayoutOptions.Center;
            // The indicator is created already spinning.
            loadingIndicator.IsRunning = true;
            searchBarContainer.Children.Add(loadingIndicator);

            return searchBarContainer;
        }

        #endregion
    }
}
