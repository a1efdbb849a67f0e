/*
 * Drives a modal search page from its view model through ReactiveUI streams: the search bar text
 * and status label are bound in the constructor, and focus, display mode, result groups, list,
 * loading and status visibility are pushed into controls by subscriptions. Display-mode and list
 * updates are started on a task and then marshalled back to the main thread before controls are
 * touched. The current-location button, icon tap and its pulse animation all run the same
 * load-current-location command. Cleanup disposes the subscription container before subscriptions
 * are set up again, and the view is changed mostly through XamlHelpers calls keyed by control
 * name.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using ReactiveUI;
using ReactiveUI.XamForms;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using System.Threading.Tasks;
using WelvoTec.CALDAREL.API.Client.Models;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using WelvoTec.WelneNor.CrossPlatform.Controls;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using Xamarin.Essentials;

namespace WelvoTec.WelneNor.CrossPlatform.Pages
{
    [XamlFilePath("Pages/Search/SearchPage.xaml")]
    public partial class SearchPage : BaseRxContentPage<SearchViewModel>, IModalPage
    {


        #region Control Constants

        /// <summary>
        /// Control names are passed as strings to XamlHelpers, so nameof keeps these in step with
        /// the XAML field names if controls are renamed.
        /// </summary>
        private const string DISPLAY_MODE_HEADER_CONTAINER = nameof(displayModeHeaderContainer);
        private const string SEARCH_LIST = nameof(searchList);
        private const string LIST_HEADER_CONTAINER = nameof(listHeaderContainer);

        #endregion




        #region Private Fields

        private readonly Lazy<string> _loadingStateTextLazy = new Lazy<string>(() => Strings.Search_LoadingState_Text);
        /// <summary>
        /// Built in InitializeLazyFields rather than inline because its callback uses the
        /// instance's Navigation.
        /// </summary>
        private Lazy<ToolbarItem> _closeToolbarItemLazy;

        #endregion


        #region Public Properties

        /// <summary>
        /// Fixed at true, so any code checking IModalPage treats this page as modal.
        /// </summary>
        public bool IsModal { get; } = true;

        #endregion


        /// <summary>
        /// InitializeComponent must run first, because the helper calls and bindings below look up
        /// and use the XAML-created controls.
        /// </summary>
        public SearchPage()
        {
            InitializeComponent();
            XamlHelpers.UpdateFocus(SEARCH_LIST, this);
            XamlHelpers.UpdateAccessibility(new AccessibilityUpdate(LIST_HEADER_CONTAINER, Xamarin.Forms.AutomationProperties.SetIsInAccessibleTree, true), this);
            XamlHelpers.UpdateAccessibility(new AccessibilityUpdate(DISPLAY_MODE_HEADER_CONTAINER, Xamarin.Forms.AutomationProperties.SetIsInAccessibleTree, true), this);
            InitializeLazyFields();
            
            // Two-way bindings: the search bar text and the view model's SearchText update each
            // other, and the status label mirrors StatusText.
            this.Bind(ViewModel,
                      vm => vm.SearchText,
                      v => v.searchBar.Text);
            
            this.Bind(ViewModel,
                      vm => vm.StatusText,
                      v => v.statusLabel.Text);
        }

        void InitializeLazyFields()
        {
            // The close action matches how the page was shown: on iOS it pops the modal stack, on
            // other platforms the regular navigation stack.
            _closeToolbarItemLazy = new Lazy<ToolbarItem>(() => new ToolbarItem(null, "close.png", async () =>
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    await Navigation.PopModalAsync();
                }
                else
                {
                    await Navigation.PopAsync();
                }
            }));
        }

        #region Setup

        protected override void SetupBindings()
        {
            base.SetupBindings();

            // Goes into Bindings rather than Subscriptions, so the Cleanup below does not drop the
            // focus stream.
            ViewModel
                .WhenAnyValue(vm => vm.IsSearchBarFocused)
                .Subscribe(UpdateFocusIfNeeded)
                .DisposeWith(Bindings);
        }

        protected override void SetupSubscriptions()
        {
            // Earlier subscriptions are disposed before new ones are added, so running setup again
            // does not leave two handlers per stream.
            Cleanup();

            base.SetupSubscriptions();

            /* Search bar changes */
            ViewModel
                .WhenAnyValue(vm => vm.SearchText)
                .Subscribe(UpdateSearchBarIfNeeded)
                .DisposeWith(Subscriptions);

            /* Display mode changes */
            ViewModel
                .DisplayModeChanged
                .Subscribe(displayMode => Task.Factory.StartNew(() => Device.InvokeOnMainThreadAsync(() => UpdateUxForDisplayMode(displayMode))))
                .DisposeWith(Subscriptions);

            /* List data changes */
            ViewModel
                .ListItemsChanged
                .Subscribe(itemGroups => Task.Factory.StartNew(() => Device.InvokeOnMainThreadAsync(() => UpdateSearchResultsList(itemGroups))))
                .DisposeWith(Subscriptions);

            /* Update list */
            ViewModel
                .WhenAnyValue(vm => vm.ShowList)
                .Subscribe(UpdateListVisibility)
                .DisposeWith(Subscriptions);

            /* Update loading overlay */
            ViewModel
                .WhenAnyValue(vm => vm.ShowLoadingState)
                .Subscribe(UpdateLoadingOverlay)
                .DisposeWith(Subscriptions);

            /* Update status label */
            ViewModel
                .WhenAnyValue(vm => vm.ShowStatusText)
                .Subscribe(UpdateStatusLabelVisibility)
                .DisposeWith(Subscriptions);
        }

        /// <summary>
        /// The cancel button subscription is added to Subscriptions here, after SetupSubscriptions
        /// has already run its Cleanup.
        /// </summary>
        protected override void SetupAdditional()
        {
            base.SetupAdditional();
            
            SetupCurrentLocationButton();
            SetupCurrentLocationIcon();
            // The icon is made visible only after its tap recognizer is attached, so it never
            // shows without a working tap.
            currentLocationIcon.IsVisible = true;
            SetupCancelButton();
        }


        #endregion

        protected override void Cleanup()
        {
            base.Cleanup();

            // Disposes everything in Subscriptions, including the cancel button stream from
            // SetupCancelButton; Bindings stays alive.
            Subscriptions.Dispose();
        }

        #region Ux

        void UpdateFocusIfNeeded(bool shouldFocus)
        {
            XamlHelpers.UpdateFocus(nameof(searchBar), this, shouldFocus);
        }

        void UpdateSearchBarIfNeeded(string searchText)
        {
            // Only writes when the text differs, so a value that came from the two-way binding is
            // not set back onto the bar again.
            if (searchBar.Text != searchText)
            {
                searchBar.Text = searchText;
            }
        }

        void Handle_CancelClicked(object sender, EventArgs e)
        {
            ViewModel.SearchText = string.Empty;
            // A ReactiveCommand's Execute returns a cold observable, so Subscribe is what actually
            // starts the reset.
            ViewModel.ResetDisplayModeCommand.Execute().Subscribe();
        }

        async void Handle_CurrentLocationIconTapped(object sender, EventArgs e)
        {
            // The pulse starts only after the location load has finished.
            await ViewModel.LoadCurrentLocationCommand.Execute();

            // The grow and fade steps are awaited before the shrink and restore steps start, so
            // the pulse plays in full; the list's targets follow ShowList so a hidden list stays
            // hidden.
            await Task.WhenAll(
                currentLocationIcon.ScaleTo(MAX_SCALE_FACTOR, ANIMATION_DURATION),
                searchList.ScaleTo(MAX_SCALE_FACTOR, ANIMATION_DURATION),
                searchBar.ScaleTo(MAX_SCALE_FACTOR, ANIMATION_DURATION),
                searchList.FadeTo(ViewModel.ShowList ? MIN_OPACITY : HIDDEN_OPACITY, ANIMATION_DURATION),
                searchBar.FadeTo(MIN_OPACITY, ANIMATION_DURATION));

            await Task.WhenAll(
                currentLocationIcon.ScaleTo(NO_SCALE_FACTOR, ANIMATION_DURATION),
                searchList.ScaleTo(NO_SCALE_FACTOR, ANIMATION_DURATION),
                searchBar.ScaleTo(NO_SCALE_FACTOR, ANIMATION_DURATION),
                searchList.FadeTo(ViewModel.ShowList ? MAX_OPACITY : HIDDEN_OPACITY, ANIMATION_DURATION),
                searchBar.FadeTo(MAX_OPACITY, ANIMATION_DURATION));
        }

        void SetupCancelButton()
        {
            ViewModel
                .WhenAnyValue(vm => vm.ShowCloseButton)
                .Subscribe(UpdateCancelButtonVisibility)
                .DisposeWith(Subscriptions);
        }

        /// <summary>
        /// Opacity and InputTransparent change together, so a hidden button keeps its layout slot
        /// but cannot be tapped.
        /// </summary>
        void UpdateCancelButtonVisibility(bool shouldShow)
        {
            cancelButton.Opacity = shouldShow ? VISIBLE_OPACITY : HIDDEN_OPACITY;
            cancelButton.InputTransparent = !shouldShow;
        }

        void SetupCurrentLocationButton()
        {
            // Each Clicked event is forwarded to the command; InvokeCommand does not execute it
            // while the command cannot execute.
            Observable
                .FromEventPattern(h => currentLocationButton.Clicked += h, h => currentLocationButton.Clicked -= h)
                .InvokeCommand(ViewModel.LoadCurrentLocationCommand);
        }

        void SetupCurrentLocationIcon()
        {
            // The icon reaches the same command through a tap recognizer, because it does not
            // raise a Clicked event of its own.
            currentLocationIcon
                .GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = ViewModel.LoadCurrentLocationCommand
                });
        }
        
        void UpdateUxForDisplayMode(SearchOptionsDisplayMode displayMode)
        {
            string titleText = ViewModel.DisplayModeHeaderText;
            string titleImageSource = ViewModel.DisplayModeHeaderIcon;

            // The two labels differ only in font size, Micro for iOS and Small for the other
            // platforms; both carry the recent-searches accessibility name whatever the header
            // text is.
            var iosLabel = new Label
            {
                Text  = titleText,
                Style = (Style) Application.Current.Resources[ApplicationResourceKeys.StyleKeys.ListHeaderTitleLabel],
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
            };
            iosLabel.SetValue(Label.VerticalTextAlignmentProperty, TextAlignment.End);
            iosLabel.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            iosLabel.SetValue(AutomationProperties.NameProperty, Strings.Search_Accessibility_RecentSearches_Description);

            var androidLabel = new Label
            {
                Text  = titleText,
                Style = (Style) Application.Current.Resources[ApplicationResourceKeys.StyleKeys.ListHeaderTitleLabel],
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };
            androidLabel.SetValue(Label.VerticalTextAlignmentProperty, TextAlignment.End);
            androidLabel.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            androidLabel.SetValue(AutomationProperties.NameProperty, Strings.Search_Accessibility_RecentSearches_Description);

            // Clearing first keeps exactly one header label in the container after each
            // display-mode change.
            displayModeHeaderContainer.Children.Clear();
            displayModeHeaderContainer.Children.Add(Device.RuntimePlatform == Device.iOS ? iosLabel : androidLabel);
        }

        void UpdateSearchResultsList(IEnumerable<ISearchResultItemGroup> itemGroups)
        {
            // Swapping in an empty list before the new source forces the list to reload, which the
            // scroll to the first item relies on.
            searchList.ItemsSource = new List<ISearchResultItemGroup>(); // clear list first to get scrollToFirstItem to work
            searchList.ItemsSource = itemGroups;
            
            // A null source leaves the list empty, and there is no first item to scroll to.
            if (itemGroups != null)
            {
                XamlHelpers.ScrollToFirstItem(searchList);
            }            
        }
        
        void UpdateListVisibility(bool shouldShow)
        {
            // Opacity comes from both flags: with ShowList false the list is hidden whatever the
            // loading state; with ShowList true it is dimmed while loading and fully visible
            // otherwise.
            XamlHelpers.UpdateOpacity(SEARCH_LIST, shouldShow ? (ViewModel.ShowLoadingState ? MIN_OPACITY : VISIBLE_OPACITY) : HIDDEN_OPACITY, this);
        }

        void UpdateLoadingOverlay(bool shouldShow)
        {
            // While loading, the list and search bar are dimmed to 0.1 opacity instead of hidden, so
            // the layout stays in place under the indicator.
            XamlHelpers.UpdateOpacity(SEARCH_LIST, !ViewModel.ShowList ? HIDDEN_OPACITY : shouldShow ? MIN_OPACITY : VISIBLE_OPACITY, this);
            XamlHelpers.UpdateOpacity(nameof(searchBar), shouldShow ? MIN_OPACITY : VISIBLE_OPACITY, this);
            // The loading indicator itself is shown or hidden, not dimmed.
            XamlHelpers.UpdateVisibility(loadingIndicator, shouldShow, this);
        }

        void UpdateStatusLabelVisibility(bool shouldShow)
        {
            // Only opacity changes, so the status label keeps its place in the layout while
            // hidden.
            XamlHelpers.UpdateOpacity(statusLabel, shouldShow ? VISIBLE_OPACITY : HIDDEN_OPACITY, this);
        }
        #endregion

    }
}
