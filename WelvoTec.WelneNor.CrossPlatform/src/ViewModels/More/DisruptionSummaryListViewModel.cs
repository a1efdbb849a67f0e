/*
 * Shows the list of published service notices and keeps it current. Init fetches once on a
 * background thread and then sets IsInitialised, which a reactive subscription turns into
 * StartPollingAsync: one more fetch, then a repeating fetch every _pollingInterval seconds. Every
 * fetch, whether from Init, the poller or RefreshCommand, goes through RefreshDataAsync. Those
 * calls share one CancellationTokenSource, so each new fetch cancels the token of the one before
 * it. Picking a list item pushes the notice page for that item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Messages;
using WelvoTec.WelneNor.CrossPlatform.Resources;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Common;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.PushedContent;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.CALDAREL.API.Client.Models;
using Xamarin.Forms;
using Xamvvm;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels.More
{
    public class DisruptionSummaryListViewModel : BaseRxViewModel
    {
        private readonly IMessagingService _messagingService;

        private DateTime _startDateTime;

        private IDisposable _realtimeSubscription;

        private CancellationTokenSource _cancellationTokenSource;

        private readonly int _pollingInterval;

        [Reactive] public ICommand RefreshCommand { get; set; }

        [Reactive] public bool IsLoading { get; set; }

        [Reactive] public string SelectedTab { get; set; }

        [Reactive] public DisruptionListItemViewModel SelectedItem { get; set; }

        [Reactive] public ObservableCollection<DisruptionListItemViewModel> Items { get; set; }

        public override string AnalyticsTitle => "Disruptions";

        [Reactive] public string PollLastSuccessfulFormatted { get; set; }

        [Reactive] public bool IsInitialised { get; set; }

        public DisruptionSummaryListViewModel(IMessagingService messagingService)
        {
            // The value is in seconds, since StartPollingAsync passes it to TimeSpan.FromSeconds,
            // so 300 gives one refresh every five minutes.
            _pollingInterval = 300;

            Items = new ObservableCollection<DisruptionListItemViewModel>( );

            PollLastSuccessfulFormatted = string.Empty;

            _messagingService = messagingService;

            Title = Strings.PageTitle_Disruption;

            SetupSubscriptions( EventSubscriptions );
        }

        /// <summary>
        /// The caller awaits this, but the fetch runs on the thread pool, and IsInitialised is set
        /// only after the first fetch has completed or failed.
        /// </summary>
        public async Task Init()
        {
            // ensure the initialisation occurs in the background
            await Task.Run(async ( ) =>
            {
                await RefreshDataAsync( );

                IsInitialised = true;

                Analytics.RecordEvent( AnalyticsResources.ServiceNoticesCategory, "Opened New Notices List", null );
            } );
        }

        private void SetupSubscriptions( System.Reactive.Disposables.CompositeDisposable eventSubscriptions )
        {
            // Null selections are dropped, and navigation is moved to the main thread so the page
            // push runs on the UI thread.
            this.WhenAnyValue( x => x.SelectedItem )
                .Where( x => x != null )
                .ObserveOn( RxApp.MainThreadScheduler )
                .Subscribe( x =>
                {
                    NavigateToWebView( x );

                } )
                .DisposeWith( eventSubscriptions );

            // The Where drops false values, so this fires each time IsInitialised turns true; the
            // bare Subscribe starts StartPollingAsync without awaiting it.
            this.WhenAnyValue( x => x.IsInitialised )
                .ObserveOn( RxApp.MainThreadScheduler )
                .Where( x => x )
                .Do( x =>
                {
                    this.LogInfo( $"--- [{GetHashCode( )}] Start realtime polling for ServiceNotice List ---" );
                } ) 
                .Select( async _ =>
                {
                    await StartPollingAsync( );
                } )
                .Subscribe( )
                .DisposeWith( eventSubscriptions );

            // The command moves the fetch onto the thread pool, like Init does.
            RefreshCommand = new Command( async ( ) =>
            {
                await Task.Run( async ( ) =>
                {
                    await RefreshDataAsync( );
                } );
            } );
        }

        private async Task RefreshDataAsync( )
        {
            // Cancelling the old source signals a fetch still in flight from an earlier call to
            // stop, and disposing it frees that source before it is replaced.
            _cancellationTokenSource?.Cancel( );
            _cancellationTokenSource?.Dispose( );

            _cancellationTokenSource = new CancellationTokenSource( );

            _startDateTime = DateTime.UtcNow;

            IsLoading = true;
            var disruptionItems = new List<DisruptionListItemViewModel>( );

            try
            {
                var notices = await _messagingService.GetPublishedServiceNoticesAsync( _cancellationTokenSource.Token );

                // Newest first: a notice starting at 09:00 is listed above one starting at 08:00.
                foreach ( var header in notices.PublishedServiceNotices.OrderByDescending( e => e.StartsUtc ) )
                {
                    // This is a weird workaround, just to set the route information as an empty string so it won't show
                    var serviceNotice = new ServiceNotice
                    {
                        EndsUtc = header.EndsUtc,
                        Id = header.Id,
                        OverallSeverity = header.OverallSeverity,
                        StartsUtc = header.StartsUtc,
                        Status = ServiceNoticePublishStatus.Published,
                        Title = header.Title,
                        Url = header.Url
                    };

                    var disruptionModel = new DisruptionListItemViewModel();
                    disruptionModel.Init(serviceNotice, string.Empty);
                    // Name is blanked after Init, overriding whatever Init set it to.
                    disruptionModel.Name = string.Empty;

                    disruptionItems.Add( disruptionModel );
                }
            }
            catch ( Exception e )
            {
                this.LogError( e, e.Message );
                // A null list marks failure, so the finally block keeps the current Items instead
                // of clearing them.
                disruptionItems = null;
            }
            finally
            {
                // The finally block runs on success and failure alike. Updates are posted to the
                // main thread because this method runs on pool threads from Init, the command and
                // the poller.
                Device.BeginInvokeOnMainThread( ( ) =>
                {
                    if ( disruptionItems != null )
                        Items = disruptionItems.ToObservableCollection( );

                    // Local time is used, so a fetch at 14:05 local shows "As at" followed by the
                    // culture's short form of 14:05.
                    PollLastSuccessfulFormatted = $"As at {DateTime.Now.ToShortTimeString( )}";

                    IsLoading = false;
                } );

            }
        }

        private async Task StartPollingAsync( )
        {
            try
            {
                await RefreshDataAsync( );
            }
            finally
            {
                // Disposing any earlier poller first means repeated starts replace polling
                // subscriptions rather than stack them. Being in finally, this runs even when the
                // first fetch throws.
                StopPolling( );

                if ( CanStartPolling( ) )
                {
                    var pollingObservable = Observable.FromAsync(RefreshDataAsync );

                    // Each tick re-runs RefreshDataAsync through FromAsync on the task pool
                    // scheduler. The subscription also joins EventSubscriptions, next to the other
                    // subscriptions.
                    _realtimeSubscription = pollingObservable.Poll( TimeSpan.FromSeconds( _pollingInterval ), RxApp.TaskpoolScheduler )
                                                             .Subscribe( );

                    _realtimeSubscription.DisposeWith( EventSubscriptions );
                }
            }
        }

        private void StopPolling( )
        {
            _realtimeSubscription?.Dispose( );

            _realtimeSubscription = null;
        }

        private bool CanStartPolling( ) => IsInitialised;

        private void NavigateToWebView( DisruptionListItemViewModel model )
        {
            // Passes the item's NoticeId and two false flags to the cached NoticeViewModel's Init,
            // and animates the push.
            this.PushPageFromCacheAsync<NoticeViewModel>( vm => vm.Init(model.NoticeId, false, false), animated:true);
        }

        protected override void Dispose( bool disposing )
        {
            base.Dispose( disposing );

            if ( disposing )
            {
                // other post-dispose actions...
                MessagingCenter.Unsubscribe<ThemeChangedMessage>( this, nameof( ThemeChangedMessage ) );
            }
        }
    }
}
