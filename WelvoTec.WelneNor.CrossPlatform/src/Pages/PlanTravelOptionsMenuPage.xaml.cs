/*
 * Shows a view model's submenu options in a list and toggles their selection when tapped. The
 * subscriptions bind the submenu view to the list, the titleized title to the page title, and list
 * taps to OnItemTapped, all disposed with the given CompositeDisposable.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Humanizer;
using ReactiveUI;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObservableExtensions = System.ObservableExtensions;

namespace WelvoTec.WelneNor.CrossPlatform.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlanTravelOptionsMenuPage : BaseRxContentPage<PlanTravelOptionItemViewModel>
    {
        public PlanTravelOptionsMenuPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor so the XAML controls exist before ViewModel is
        /// assigned.
        /// </summary>
        public PlanTravelOptionsMenuPage(PlanTravelOptionItemViewModel model) : this()
        {
            ViewModel = model;
        }

        protected override void SetupSubscriptions(CompositeDisposable eventSubscriptions)
        {
            // Re-emits whenever ViewModel, Submenu or View changes, and hands the list its new
            // items on the main thread.
            this.WhenAnyValue(vm => vm.ViewModel.Submenu.View)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.optionList.ItemsSource)
                .DisposeWith(eventSubscriptions);

            this.WhenAnyValue(x => x.ViewModel.Title)
                .Select(x => x?.Titleize())
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, x => x.Title)
                .DisposeWith(eventSubscriptions);

            Observable.FromEventPattern<ItemTappedEventArgs>(
                x => optionList.ItemTapped += x,
                x => optionList.ItemTapped -= x)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(x => OnItemTapped(x.EventArgs))
                .DisposeWith(eventSubscriptions);
        }

        private void OnItemTapped(ItemTappedEventArgs e)
        {
            if (e.Item is PlanTravelOptionSubmenuViewModel option)
            {
                // Deselecting is allowed only when HasOtherSelection(option) is true; otherwise
                // tapping a selected option does nothing.
                if (option.IsSelected && !ViewModel.HasOtherSelection(option)) return;
                option.IsSelected = !option.IsSelected;
                // In single-select mode every other item is cleared, compared by reference, so
                // only the tapped instance stays selected.
                if (option.IsSelected && !ViewModel.IsSubmenuMultiSelectable)
                {
                    foreach (var item in ViewModel.Submenu.Source)
                    {
                        if (!ReferenceEquals(item, option))
                        {
                            item.IsSelected = false;
                        }
                    }
                }
            }
        }
    }
}
