/*
 * Loads service notices for a set of routes and shows them split into current and upcoming groups.
 * Init fetches notices route by route, keeps the published ones that have not yet ended, wraps
 * each in an item view model named after its route, and then assigns the list to Items on the main
 * thread. Subscriptions on Items rebuild CurrentNotices and UpcomingNotices, using _startDateTime
 * as the dividing point. Selecting or tapping an item opens a NoticeViewModel for it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using WelvoTec.WelneNor.CrossPlatform.Extensions;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.PushedContent;
using WelvoTec.CALDAREL.API.Client.Models;
using Xamarin.Forms;
using Xamvvm;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels.Common
{
    public class DisruptionListViewModel : BaseRxViewModel
    {
        readonly IMessagingService _messagingService;
        DateTime _startDateTime;

        /// <summary>
        /// Replaced on every Init call, so that a slower earlier load cannot publish its results
        /// over a newer one.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        public override string AnalyticsTitle { get => "Disruptions"; }

        [Reactive]
        public ICommand ServiceNoticeTappedCommand { get; set; }

        [Reactive]
        public bool IsLoading { get; set; } = false;

        [Reactive]
        public string SelectedTab { get; set; }

        [Reactive]
        public DisruptionListItemViewModel SelectedItem { get; set; }

        [Reactive]
        public List<KeyValuePair<string, string>> Routes { get; set; }

        [Reactive]
        public List<DisruptionListItemViewModel> Items { get; set; }

        [Reactive]
        public IEnumerable<DisruptionContainer> CurrentNotices { get; set; }

        [Reactive]
        public IEnumerable<DisruptionContainer> UpcomingNotices { get; set; }

        public DisruptionListViewModel(IMessagingService messagingService)
        {
            Items = new List<DisruptionListItemViewModel>();

            _messagingService = messagingService;
            Title = i18n.Resx.Strings.PageTitle_Disruption;

            SetupSubscriptions(EventSubscriptions);
        }

        public async Task Init(DateTime startDateTime, List<KeyValuePair<string, string>> routes, List<string> stopStationIds)
        {
            // Cancels any load still in flight before starting this one; that load then stops at
            // its next cancellation check.
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource?.Dispose();
            _cancellationTokenSource = new CancellationTokenSource();
            CancellationToken cancellationToken = _cancellationTokenSource.Token;

            // Also read later, lazily, by the current/upcoming split, so it must be set before
            // Items changes.
            _startDateTime = startDateTime;

            IsLoading = true;

            List<DisruptionListItemViewModel> groupedItems = new List<DisruptionListItemViewModel>();

            foreach (KeyValuePair<string, string> route in routes)
            {
                try
                {
                    // Makes one request per route. A notice is kept when it is Published and
                    // either has no end time or ends after now, so a notice with a null EndsUtc is
                    // always kept.
                    foreach (ServiceNotice notice in (await _messagingService.GetServiceNoticesAsync(_startDateTime.FromQldToUtcTime(), new[] { route.Key }, stopStationIds.ToArray(), cancellationToken)).Where(x => x.Status == ServiceNoticePublishStatus.Published && (!x.EndsUtc.HasValue || x.EndsUtc > DateTime.UtcNow)))
                    {
                        // Severity is taken as the minimum over every route in the list, not only
                        // this one, so a notice returned for two routes gets the same value on
                        // both of its items. routes cannot be empty inside this loop, so Min
                        // always has input.
                        notice.OverallSeverity = routes.Select(r => notice.MostSevereFor(r.Key, null)).Min();
                        DisruptionListItemViewModel groupedListModel = new DisruptionListItemViewModel();
                        groupedListModel.Init(notice, route.Value);
                        groupedListModel.Name = route.Value;
                        groupedItems.Add(groupedListModel);
                    }
                }
                catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
                {
                    return;
                }
                catch (Exception ex)
                {
                    this.LogError(ex, ex.Message);
                }
            }

            // Checked again after the loop, so a load that was superseded while its last request
            // finished never assigns Items.
            if (cancellationToken.IsCancellationRequested)
                return;

            // Ensure results are actually assigned to the main thread and not on the thread we are executing on
            Device.BeginInvokeOnMainThread(() => {
                Items = groupedItems;
                IsLoading = false;
            });
        }

        private void SetupSubscriptions(CompositeDisposable eventSubscriptions)
        {
            // A null list is filtered out. When a load finds nothing, CurrentNotices and
            // UpcomingNotices become empty.
            this.WhenAnyValue(x => x.Items).Where(x => x != null).ObserveOn(RxApp.MainThreadScheduler).Subscribe(x => {
                CurrentNotices = ProcessGroupingForCurrentNotices(x);
            }).DisposeWith(eventSubscriptions);

            this.WhenAnyValue(x => x.Items).Where(x => x != null).ObserveOn(RxApp.MainThreadScheduler).Subscribe(x => {
                UpcomingNotices = ProcessGroupingForUpcomingNotices(x);
            }).DisposeWith(eventSubscriptions);

            this.WhenAnyValue(x => x.SelectedItem).Where(x => x != null).ObserveOn(RxApp.MainThreadScheduler).Subscribe(x => {
                NavigateToWebView(x);
            }).DisposeWith(eventSubscriptions);

            // Tapping and selecting both open the same NoticeViewModel, passing the item's
            // NoticeId and false.
            ServiceNoticeTappedCommand = new Command<DisruptionListItemViewModel>(ServiceNoticeTapped);
        }

        void ServiceNoticeTapped(DisruptionListItemViewModel notice)
        {
            DisruptionListItemViewModel disruption = notice;

            this.PushPageFromCacheAsync<NoticeViewModel>(vm =>
            {
                vm.Init(disruption.NoticeId, false);
            }, animated: true);
        }

        void NavigateToWebView(DisruptionListItemViewModel model)
        {
            this.PushPageFromCacheAsync<NoticeViewModel>(vm => {
                vm.Init(model.NoticeId, false);
            }, animated: true);
        }

        /// <summary>
        /// The split is inclusive on the current side. With _startDateTime at 09:00, items starting
        /// at 08:00 and 09:00 are current and one starting at 10:00 is upcoming, so each item lands
        /// in exactly one group.
        /// </summary>
        private IEnumerable<DisruptionContainer> ProcessGroupingForCurrentNotices(IEnumerable<DisruptionListItemViewModel> list)
        {
            IEnumerable<DisruptionListItemViewModel> query = list.Where(item => item.StartDateTime <= _startDateTime);
            return PerformGroupingByRoute(query.AsQueryable());
        }

        private IEnumerable<DisruptionContainer> ProcessGroupingForUpcomingNotices(IEnumerable<DisruptionListItemViewModel> list)
        {
            IEnumerable<DisruptionListItemViewModel> query = list.Where(item => item.StartDateTime > _startDateTime);
            return PerformGroupingByRoute(query.AsQueryable());
        }

        /// <summary>
        /// Groups by Name, which Init sets to the route's value, and orders each group by
        /// StartDateTime ascending. The result is deferred, so every enumeration reruns the filter
        /// with the _startDateTime current at that moment and builds new containers and
        /// collections.
        /// </summary>
        private IEnumerable<DisruptionContainer> PerformGroupingByRoute(IQueryable<DisruptionListItemViewModel> query)
        {
            var groupByRoute = query.GroupBy(item => item.Name).Select(g1 => new DisruptionContainer()
            {
                RouteCode = g1.Key,
                RoutesWithServiceNotices = new ObservableCollection<DisruptionListItemViewModel>(g1.OrderBy(e => e.StartDateTime).ToList()),
            });

            return groupByRoute;
        }
    }
}
