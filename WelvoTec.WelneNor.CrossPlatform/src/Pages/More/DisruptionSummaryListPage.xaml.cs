/*
 * Shows a list of disruption summaries by binding a page's list control to its view model's title,
 * items, last-poll text, loading flag and selected item. Every binding is added to the supplied
 * CompositeDisposable, so all of them end when it is disposed.
 */
using ReactiveUI;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.More;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Pages.More
{
    public partial class DisruptionSummaryListPage : BaseRxContentPage<DisruptionSummaryListViewModel>
    {
        public DisruptionSummaryListPage ()
        {
            InitializeComponent ();
        }

        protected override void SetupSubscriptions (CompositeDisposable eventSubscriptions)
        {
            this.OneWayBind (ViewModel, vm => vm.Title, v => v.Title)
                .DisposeWith (eventSubscriptions);
            // ObserveOn makes the list change its items on the UI thread, whatever thread raises
            // the change.
            this.WhenAnyValue (vm => vm.ViewModel.Items)
                .ObserveOn (RxApp.MainThreadScheduler)
                .BindTo (this, v => v.disruptionList.ItemsSource)
                .DisposeWith (eventSubscriptions);
            // The formatted last-successful-poll text becomes the list header.
            this.WhenAnyValue (vm => vm.ViewModel.PollLastSuccessfulFormatted)
                .ObserveOn (RxApp.MainThreadScheduler)
                .BindTo (this, v => v.disruptionList.Header)
                .DisposeWith (eventSubscriptions);
            this.WhenAnyValue (vm => vm.ViewModel.IsLoading)
                .ObserveOn (RxApp.MainThreadScheduler)
                .BindTo (this, v => v.disruptionList.IsRefreshing)
                .DisposeWith (eventSubscriptions);
            // A two-way binding, so a tap on a row also sets the view model's SelectedItem.
            this.Bind (ViewModel, vm => vm.SelectedItem, v => v.disruptionList.SelectedItem)
                .DisposeWith (eventSubscriptions);
        }

        protected override void OnAppearing ()
        {
            base.OnAppearing ();

            // Clearing the selection on each appearance lets the same row be picked again. Through
            // the two-way binding, it also resets the view model's SelectedItem.
            disruptionList.SelectedItem = default (object);
        }
    }
}
