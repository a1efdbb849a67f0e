/*
 * Shows the view model's travel options as a grouped list and handles taps on them, either
 * toggling a radio option in place or pushing a submenu page. Title, groups and selection are
 * bound through subscriptions added to the supplied composite, so disposing it detaches them all.
 * Each appearance re-runs the view model's refresh command.
 */
using ReactiveUI;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Pages
{
    public partial class PlanTravelOptionsPage
    {
        public PlanTravelOptionsPage()
        {
            InitializeComponent();
        }

        protected override void SetupSubscriptions(System.Reactive.Disposables.CompositeDisposable eventSubscriptions)
        {
            this.WhenAnyValue(vm => vm.ViewModel.Title)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.Title)
                .DisposeWith(eventSubscriptions);

            this.WhenAnyValue(vm => vm.ViewModel.SourceCollection.Groups)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.menuList.ItemsSource)
                .DisposeWith(eventSubscriptions);

            // Two-way binding, so clearing the list's selection in ItemTapped also clears the view
            // model's SelectedItem.
            this.Bind(ViewModel, vm => vm.SelectedItem, v => v.menuList.SelectedItem)
                .DisposeWith(eventSubscriptions);

            // The handler is attached on subscribe and removed when the composite is disposed.
            Observable.FromEventPattern<ItemTappedEventArgs>((x) => menuList.ItemTapped += x,
                (x) => menuList.ItemTapped -= x)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe((x) => ItemTapped(x.EventArgs))
                .DisposeWith(eventSubscriptions);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, including returning from a submenu page pushed below.
            Refresh();
        }

        private void ItemTapped(ItemTappedEventArgs args)
        {
            PlanTravelOptionItemViewModel menuItem = args.Item as PlanTravelOptionItemViewModel;

            switch (menuItem.TravelOptionType)
            {
                case PlanTravelOptionType.Radio:
                    // A radio item toggles only when HasOtherSelection returns true; otherwise the
                    // tap just clears the selection.
                    if (ViewModel.HasOtherSelection(menuItem))
                    {
                        menuItem.IsSelected = !menuItem.IsSelected;
                    }
                    break;
                default:
                    Navigation.PushAsync(new PlanTravelOptionsMenuPage(menuItem));
                    break;
            }

            // Clears the row highlight.
            menuList.SelectedItem = null;
        }

        private void Refresh() => ViewModel.RefreshCommand.Execute(null);
    }
}
