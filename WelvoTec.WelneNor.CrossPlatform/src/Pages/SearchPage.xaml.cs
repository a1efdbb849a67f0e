/*
 * Connects a search modal's controls to its SearchViewModel through ReactiveUI bindings and
 * observable subscriptions. SetupSubscriptions binds the query, the loading and status indicators,
 * the selection and the commands, and then calls TransformView, which works out header visibility
 * from view model state. Each subscription is added to the CompositeDisposable passed in, so all
 * of them end together. The list's ItemsSource switches between a grouped collection and a flat
 * one as the display mode changes, while the click handlers call navigation or view model commands
 * directly.
 */
using ReactiveUI;

using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;

using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Xamvvm;
using Xamvvm.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Pages
{
    [XamlFilePath("Pages/Search/SearchPage.xaml")]
    public partial class SearchPage : BaseRxContentPage<SearchViewModel>, IModalPage
    {
        public SearchPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(
                this,
                false);
        }

        /// <summary>
        /// The base setup runs first, then every binding below is tied to eventSubscriptions so its
        /// lifetime matches the base class's subscription scope.
        /// </summary>
        protected override void SetupSubscriptions(System.Reactive.Disposables.CompositeDisposable eventSubscriptions)
        {
            base.SetupSubscriptions(eventSubscriptions);

            // Two-way binding, so typing in searchBar updates SearchQuery and setting SearchQuery
            // in the view model updates the bar's text.
            this
                .Bind(
                    ViewModel,
                    vm => vm.SearchQuery,
                    v => v.searchBar.Text)
                .DisposeWith(eventSubscriptions);

            this
                .OneWayBind(
                    ViewModel,
                    vm => vm.IsSearching,
                    v => v.loadingIndicator.IsVisible)
                .DisposeWith(eventSubscriptions);

            // Shows the label only when StatusLabel has text: null gives !null, which ?? turns
            // into false, "" gives !true, which is false, and "No results" gives true.
            this
                .OneWayBind(
                   ViewModel,
                   vm => vm.StatusLabel,
                   v => v.statusLabel.IsVisible,
                   x => !x?.IsNullOrEmpty() ?? false)
                .DisposeWith(eventSubscriptions);

            this
                .OneWayBind(
                    ViewModel,
                    vm => vm.StatusLabel,
                    v => v.statusLabel.Text)
                .DisposeWith(eventSubscriptions);

            // Each change binds the list anew and ends the binding before it, so a stale binding
            // of the other collection can't overwrite ItemsSource.
            var itemsSourceBinding = new SerialDisposable().DisposeWith(eventSubscriptions);
            this
                .WhenAnyValue(
                    x => x.ViewModel.ShouldDisplayDefault,
                    x => x.ViewModel.DisplayMode)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(
                    x =>
                    {
                        // The grouped collection is used only when ShouldDisplayDefault is true
                        // and the mode is one of the four listed, so (true, Timetable) binds
                        // Groups. (false, Default), or true with any other mode, binds the flat
                        // View.
                        if (x.Item1 && ((x.Item2 == ModalDisplayMode.Default) || (x.Item2 == ModalDisplayMode.PlanFrom)
                                    || (x.Item2 == ModalDisplayMode.PlanTo) || (x.Item2 == ModalDisplayMode.Timetable)))
                        {
                            itemsSourceBinding.Disposable = this
                                .OneWayBind(
                                    ViewModel,
                                    vm => vm.SearchCollection.Groups,
                                    v => v.searchList.ItemsSource);
                            // A ListView with grouping enabled reads ItemsSource as a collection
                            // of groups, so this flag must match which collection was just bound.
                            searchList.IsGroupingEnabled = true;
                        }
                        else
                        {
                            itemsSourceBinding.Disposable = this
                                .OneWayBind(
                                    ViewModel,
                                    vm => vm.SearchCollection.View,
                                    v => v.searchList.ItemsSource);
                            searchList.IsGroupingEnabled = false;
                        }
                    })
                .DisposeWith(eventSubscriptions);

            // Two-way binding keeps SelectedItem current, which the ItemTapped command below
            // passes as its parameter.
            this
                .Bind(
                    ViewModel,
                    vm => vm.SelectedItem,
                    v => v.searchList.SelectedItem)
                .DisposeWith(eventSubscriptions);

            // Binds to the ListView's ItemTapped event instead of a default command event. Each
            // tap executes ItemTappedCommand with the view model's SelectedItem as the argument.
            this
                .BindCommand(
                    ViewModel,
                    vm => vm.ItemTappedCommand,
                    v => v.searchList,
                    vm => vm.SelectedItem,
                    nameof(ListView.ItemTapped))
                .DisposeWith(eventSubscriptions);

            this
                .BindCommand(
                    ViewModel,
                    vm => vm.CurrentLocationCommand,
                    v => v.currentLocationButton)
                .DisposeWith(eventSubscriptions);

            // Content transforms
            TransformView(
                eventSubscriptions,
                ViewModel);
        }

        /// <summary>
        /// Adds three visibility subscriptions to eventSubscriptions. The third of them reads
        /// controls that the first two set, so the list header follows the display-mode header and
        /// the location button.
        /// </summary>
        public void TransformView(System.Reactive.Disposables.CompositeDisposable eventSubscriptions, IModalViewModel viewModel)
        {
            this
                .WhenAnyValue(
                    x => x.ViewModel.DisplayMode,
                    x => x.ViewModel.IsSearching,
                    x => x.ViewModel.SearchQuery,
                    x => x.ViewModel.SearchCollection)
                .DistinctUntilChanged()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Select(
                    x => (x.Item1 != ModalDisplayMode.Default) && (x.Item1 != ModalDisplayMode.PlanFrom) && (x.Item1 != ModalDisplayMode.PlanTo)
                         && (x.Item1 != ModalDisplayMode.Timetable) && x.Item2 == false && x.Item3.IsNullOrEmpty()
                         && x.Item4.Source.Any(y => y.ItemType == SearchItemType.RecentSearch))
                .BindTo(
                    this,
                    v => v.displayModeHeaderContainer.IsVisible,
                    false)
                .DisposeWith(eventSubscriptions);

            this
                .WhenAnyValue(
                    x => x.ViewModel.DisplayMode,
                    x => x.ViewModel.IsLocationServiceEnabled)
                .ObserveOn(RxApp.MainThreadScheduler)
                .DistinctUntilChanged()
                .Subscribe(
                    x =>
                    {
                        // The icon and the button always share one visibility value.
                        var visibility = GetCurrentLocationVisibility(x.Item1, x.Item2);
                        currentLocationIcon.IsVisible = visibility;
                        currentLocationButton.IsVisible = visibility;
                    })
                .DisposeWith(eventSubscriptions);

            // Observes the controls' IsVisible instead of the view model, so the list header shows
            // whenever either header element is visible.
            this
                .WhenAnyValue(
                    x => x.currentLocationButton.IsVisible,
                    x => x.displayModeHeaderContainer.IsVisible)
                .ObserveOn(RxApp.MainThreadScheduler)
                .DistinctUntilChanged()
                .Select(x => x.Item1 || x.Item2)
                .BindTo(
                    this,
                    v => v.listHeaderContainer.IsVisible,
                    false)
                .DisposeWith(eventSubscriptions);
        }

        private void Handle_CurrentLocationIconTapped(object sender, EventArgs e)
        {
            // ReactiveCommand.Execute returns a cold observable, so the Subscribe call is what
            // actually runs the command.
            ViewModel.CurrentLocationCommand.Execute(Unit.Default).Subscribe();
        }

        /// <summary>
        /// Gets the current location visibility.
        /// The current location control should display if the mode is set to plan and the
        /// location services are enabled
        /// </summary>
        /// <returns><c>true</c>, if current location visibility was gotten, <c>false</c> otherwise.</returns>
        /// <param name="displayMode">Display mode.</param>
        /// <param name="isLocationServiceEnabled">If set to <c>true</c> is location service enabled.</param>
        private bool GetCurrentLocationVisibility(ModalDisplayMode displayMode, bool isLocationServiceEnabled)
        {
            // (PlanTo, true) gives true, while (PlanTo, false) or (Timetable, true) gives false.
            return ((displayMode == ModalDisplayMode.PlanFrom || displayMode == ModalDisplayMode.PlanTo) && isLocationServiceEnabled);
        }

        private void Handle_CancelClicked(object sender, EventArgs e)
        {
            // The returned task is not awaited, so the handler returns before the animated pop
            // finishes.
            Navigation.PopModalAsync(true);
        }

        private void Handle_ClearClicked(object sender, EventArgs e)
        {
            // items is null when the sender is not a Button or when its BindingContext is not a
            // sequence of SearchItemViewModel.
            var items = (sender as Button)?.BindingContext as System.Collections.Generic.IEnumerable<SearchItemViewModel>;
            // A null or empty sequence skips the clear, and the ?. skips it as well when
            // ClearFavouritesCommand is null.
            if (!items.IsNullOrEmpty())
            {
                ViewModel.ClearFavouritesCommand?.Execute(items);
            }
        }

        private void Handle_HeaderItemTapped(object sender, EventArgs e)
        {
        }
    }
}
