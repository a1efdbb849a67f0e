/*
 * Shows a view model's title and two notice lists, current and upcoming, each in a repeater inside
 * a stack that is visible only while its list has items. The bindings are made in the
 * SetupSubscriptions override and added to the CompositeDisposable passed in, so disposing that
 * collection ends all three.
 */
using System;
using System.Reactive.Disposables;
using ReactiveUI.XamForms;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Common;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;
using ReactiveUI;
using System.Linq;
using System.Reactive.Linq;

namespace WelvoTec.WelneNor.CrossPlatform.Pages.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DisruptionListPage : BaseRxContentPage<DisruptionListViewModel>
    {
        public DisruptionListPage()
        {
            // Builds the named controls from XAML, such as CurrentNoticesRepeater, that the
            // subscriptions assign to.
            InitializeComponent();
        }

        protected override void SetupSubscriptions(CompositeDisposable eventSubscriptions)
        {
            // Changes go one way only, from the view model's Title to the page's Title.
            this.OneWayBind(ViewModel, vm => vm.Title, v => v.Title).DisposeWith(eventSubscriptions);

            // Null lists are filtered out; a group is shown only while its list has items, and a
            // later empty list clears and hides it.
            this.WhenAnyValue(vm => vm.ViewModel.CurrentNotices).Where(x => x != null)
                .ObserveOn(RxApp.MainThreadScheduler).Subscribe(v =>
                {
                    // ObserveOn puts this callback on the main thread, because ItemsSource and
                    // IsVisible are UI properties.
                    CurrentNoticesRepeater.ItemsSource = v;
                    CurrentNoticesStack.IsVisible = v.Any();
                }).DisposeWith(eventSubscriptions);
            // This stream runs separately from the current one, so one section can be hidden while
            // the other shows.
            this.WhenAnyValue(vm => vm.ViewModel.UpcomingNotices).Where(x => x != null)
                .ObserveOn(RxApp.MainThreadScheduler).Subscribe(v =>
                {
                    UpcomingNoticesRepeater.ItemsSource = v;
                    UpcomingNoticesStack.IsVisible = v.Any();
                }).DisposeWith(eventSubscriptions);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
