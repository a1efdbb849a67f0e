/*
 * HomeViewModel is an abstract base for the home screen that runs start-up work in two phases.
 * RunStartupTasks restores stop alarms and a trip announcer left over from an earlier run, asking
 * the user before re-enabling either. RunDeferredStartupTasks awaits, one after another, the
 * profile sync, the site-wide alert, any pending push notice or campaign, a one-off refresh of
 * missing favourite coordinates, and a one-off favourite stop sync. Most of these steps catch and
 * log their own exceptions, so one failing does not stop the ones after it. Services arrive as
 * Lazy wrappers and are created only when their Value is first read.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using Xamvvm;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Xamarin.Forms;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Messages;
using WelvoTec.CALDAREL.API.Client.Models;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.PushedContent;
using WelvoTec.WelneNor.Data.Models;
using WelvoTec.WelneNor.CrossPlatform.Notifications;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.Common.Interfaces;
using System.Collections.Generic;
using WelvoTec.WelneNor.CrossPlatform.Resources;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels.Startup
{
    public abstract class HomeViewModel : BaseRxViewModel
    {
        /// <summary>
        /// Counts trip announcer dialogs still open. It is raised before the dialog is shown and
        /// lowered by either button, so the "&lt; 1" check keeps a second dialog from appearing
        /// while one is pending.
        /// </summary>
        private int _tripAnnouncerSemaphore = 0;

        protected readonly System.Lazy<IAccountService> _accountService;
        protected readonly System.Lazy<IAccountSettings> _accountSettings;
        protected readonly System.Lazy<IAlertService> _alertService;
        protected readonly System.Lazy<IMessagingService> _messagingService;
        protected readonly System.Lazy<IUserDialogService> _userDialogService;
        protected readonly System.Lazy<INetworkService> _networkService;
        protected readonly System.Lazy<IFavouritesService> _favouritesService;
        protected readonly System.Lazy<ITimetableService> _timetableService;
        protected readonly System.Lazy<IStopAlarm> _stopAlarm;
        protected readonly System.Lazy<ITripAnnouncer> _tripAnnouncer;
        protected readonly System.Lazy<ILocationPermissions> _locationPermissions;

        /// <summary>
        /// Set at the start of the first run of GetFavouriteLocationsIfNeeded, so the coordinate
        /// refresh happens at most once per instance, even if that run fails.
        /// </summary>
        private bool _favouritesChecked = false;

        /// <summary>
        /// Set by LoadSiteAlert on the main thread and cleared to null when a
        /// SiteAlertDismissedMessage arrives.
        /// </summary>
        [Reactive] public SiteAlert SiteAlert { get; set; }

        public HomeViewModel(
            System.Lazy<IAccountService> accountService,
            System.Lazy<IAccountSettings> accountSettings,
            System.Lazy<IAlertService> alertService,
            System.Lazy<IMessagingService> messagingService,
            System.Lazy<IUserDialogService> userDialogService,
            System.Lazy<INetworkService> networkService,
            System.Lazy<IFavouritesService> favouritesService,
            System.Lazy<ITimetableService> timetableService,
            System.Lazy<IStopAlarm> stopAlarm,
            System.Lazy<ITripAnnouncer> tripAnnouncer,
            System.Lazy<ILocationPermissions> locationPermissions
        )
        {
            _accountService = accountService;
            _accountSettings = accountSettings;
            _alertService = alertService;
            _messagingService = messagingService;
            _userDialogService = userDialogService;
            _networkService = networkService;
            _favouritesService = favouritesService;
            _timetableService = timetableService;
            _stopAlarm = stopAlarm;
            _tripAnnouncer = tripAnnouncer;
            _locationPermissions = locationPermissions;
        }

        /// <summary>
        /// On Android, a theme change message is sent first. The stop alarm check returns as soon
        /// as its dialog is shown, without waiting for an answer; the trip announcer check is then
        /// awaited.
        /// </summary>
        protected async Task RunStartupTasks()
        {
            this.LogDebug("HomeViewModel.RunStartupTasks()");

            if (Device.RuntimePlatform == Device.Android)
                MessagingCenter.Send(new ThemeChangedMessage(), "ThemeChangedMessage");

            ResurrectStopAlarmsIfNeeded();
            await ResurrectTripAnnouncerIfNeeded();
        }

        /// <summary>
        /// Steps run strictly in this order. The last one only waits for its work to be posted to
        /// the main thread, so this task can finish before the favourite sync does.
        /// </summary>
        protected async Task RunDeferredStartupTasks()
        {
            this.LogDebug("HomeViewModel.RunDeferredStartupTasks()");

            await SyncProfileToServer();
            await LoadSiteAlert();
            await ShowPushContentIfNeeded();
            await GetFavouriteLocationsIfNeeded();
            await SyncFavouriteStopsIfNeeded();
        }

        /// <summary>
        /// Does nothing here. The cancel path of the stop alarm dialog calls it after removing the
        /// stored alerts, so a derived class can reload its list and show removals as well as
        /// additions.
        /// </summary>
        protected virtual void RefreshActiveAlerts()
        {
        }

        /// <summary>
        /// Any failure is logged and swallowed, so the deferred steps after it still run.
        /// </summary>
        private async Task SyncProfileToServer()
        {
            try
            {
                await _accountService.Value.SyncProfileToServerAsync();
            }
            catch (System.Exception ex)
            {
                this.LogError(ex, "HomeViewModel.SyncProfileToServerAsync(): Sync of user profile to server failed. " + ex.Message);
            }
        }

        /// <summary>
        /// A null alert leaves SiteAlert unchanged. For a non-null alert, the property is set on
        /// the main thread, an "Opened" analytics event is recorded with the alert title, and a
        /// one-shot handler is subscribed that clears SiteAlert and unsubscribes itself on the
        /// first dismissal message.
        /// </summary>
        private async Task LoadSiteAlert()
        {
            try
            {
                var alert = await _messagingService.Value.GetSiteAlertAsync();
                if (alert != null)
                {
                    Device.BeginInvokeOnMainThread(() => this.SiteAlert = alert);
                    Analytics.RecordEvent(AnalyticsResources.SiteAlertsCategory, "Opened", alert.Title);
                    MessagingCenter.Subscribe(this, "SiteAlertDismissedMessage", (SiteAlertDismissedMessage result) =>
                    {
                        this.SiteAlert = null;
                        MessagingCenter.Unsubscribe<SiteAlertDismissedMessage>(this, "SiteAlertDismissedMessage");
                    });
                }
            }
            catch (System.Exception ex)
            {
                this.LogError(ex, "HomeViewModel.LoadSiteAlert(): Unable to load site-wide alert. " + ex.Message);
            }
        }

        /// <summary>
        /// Offers to restore stop alarms when the alarm is not running but the alert service still
        /// holds active alerts; with 3 stored alerts the prompt reads "There were 3 Stop Alarms
        /// previously active". Cancel removes every stored alert and refreshes the UI. Re-enable
        /// checks location access and shows the native prompt if needed. If access is refused, the
        /// alerts stay stored and the offer returns on the next start-up.
        /// </summary>
        private void ResurrectStopAlarmsIfNeeded()
        {
            this.LogDebug($"HomeViewModel.ResurrectStopAlarmsIfNeeded() Stop Alarm active: {_stopAlarm.Value.HasActive}");
            this.LogDebug($"HomeViewModel.ResurrectStopAlarmsIfNeeded() Has active alarms: {_alertService.Value.GetActiveAlerts().Any()}");

            if (!_stopAlarm.Value.HasActive && _alertService.Value.GetActiveAlerts().Any())
            {
                var count = _alertService.Value.GetActiveAlerts().Count();

                _userDialogService.Value.Confirm(
                    Strings.StopAlarm_Title,
                    $"There were {count} Stop Alarms previously active. Do you wish to re-enable them now?",
                    Strings.Prompt_Cancel_Title,
                    () =>
                    {
                        foreach (var alert in _alertService.Value.GetActiveAlerts())
                        {
                            _alertService.Value.RemoveAlert(alert.Id);
                        }

                        // Refresh active alerts so that not only alarms that have been added but also removed are correctly reflected in UI
                        RefreshActiveAlerts();
                    },
                    Strings.Prompt_Reenable_Title,
                    async () =>
                    {
                        var hasLocalPermissions = await _locationPermissions.Value.IsLocationEnabledAndAllowed(true);
                        if (!hasLocalPermissions)
                            hasLocalPermissions = await _locationPermissions.Value.NativePromptToAllowLocationAsync(true);

                        // Each stored alert is cast to StopAlarmNotification, reactivated and then
                        // added back to the stop alarm; an alert of any other type makes the cast
                        // throw.
                        if (hasLocalPermissions)
                            foreach (var alert in _alertService.Value.GetActiveAlerts())
                            {
                                ((StopAlarmNotification)alert).Reactivate();
                                await _stopAlarm.Value.Add((StopAlarmNotification)alert, default);
                            }
                    }
                );
            }
        }

        /// <summary>
        /// Offers to restart the trip announcer when it is not running, a stored announcer exists
        /// and no dialog of this kind is open. Only the first stored announcer is used, and its
        /// fields are copied before the await so the re-enable callback can use them later. If the
        /// live trip cannot be fetched, or comes back null, the stored announcer is removed, so the
        /// offer is not repeated on the next start-up.
        /// </summary>
        private async Task ResurrectTripAnnouncerIfNeeded()
        {
            this.LogDebug($"HomeViewModel.ResurrectTripAnnouncerIfNeeded() Trip Announcer running: {_tripAnnouncer.Value.IsRunning()}");
            this.LogDebug($"HomeViewModel.ResurrectTripAnnouncerIfNeeded() Has active announcers: {_alertService.Value.GetActiveAnnouncers().Any()}");

            if (!_tripAnnouncer.Value.IsRunning() && _alertService.Value.GetActiveAnnouncers().Any() && _tripAnnouncerSemaphore < 1)
            {
                // First() is guarded by the Any() check in the condition above.
                var activeAnnouncer = _alertService.Value.GetActiveAnnouncers().First();
                var tripId = activeAnnouncer.Id;
                var mapPath = activeAnnouncer.MapPath;
                var routeName = activeAnnouncer.RouteName;
                var routeLineId = activeAnnouncer.RouteLineId;
                var tripName = activeAnnouncer.Name;

                Trip trip;
                try
                {
                    trip = await _timetableService.Value.GetTripRealtimeAsync(tripId);
                }
                catch (System.Exception e)
                {
                    this.LogDebug($"HomeViewModel.ResurrectTripAnnouncerIfNeeded() Could not get trip {tripId}: {e}");
                    _alertService.Value.RemoveAnnouncer();
                    return;
                }

                if (trip != null)
                {
                    // Both button callbacks lower the counter again, so after either answer it is
                    // back to 0 and a later call can prompt again.
                    _tripAnnouncerSemaphore++;
                    _userDialogService.Value.Confirm(
                        Strings.TripAnnouncer_Title,
                        $"The Trip Announcer for the {tripName} was running. Do you wish to re-enable it now?",
                        Strings.Prompt_Cancel_Title,
                        () =>
                        {
                            _alertService.Value.RemoveAnnouncer();
                            _tripAnnouncerSemaphore--;
                        },
                        Strings.Prompt_Reenable_Title,
                        () =>
                        {
                            _tripAnnouncer.Value.Start(trip, mapPath, routeName, routeLineId);
                            _tripAnnouncerSemaphore--;
                        }
                    );
                }
                else
                {
                    this.LogDebug($"HomeViewModel.ResurrectTripAnnouncerIfNeeded() Could not get trip {tripId}");
                    _alertService.Value.RemoveAnnouncer();
                }
            }
        }

        /// <summary>
        /// Only one of the two is handled per call: a stored notice takes precedence over a
        /// campaign. Task.Run only posts the work to the main thread, so the await ends before the
        /// page is shown.
        /// </summary>
        private async Task ShowPushContentIfNeeded()
        {
            //A notice will only be present the first time an app is started from a notice
            if (AndroidPushNotificationData.GetNoticeId() != null)
            {
                await Task.Run(() =>
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // The notice id is read inside the init callback and cleared right after
                        // Init, so the notice is opened only once.
                        await XamvvmIoC.Resolve<IXamvvmPresenter>().ShowModal<NoticeNavigationViewModel, NoticeViewModel>(vm =>
                        {
                            vm.Init((int)AndroidPushNotificationData.GetNoticeId(), true, true);

                            //Clear the NoticeID to release the notice 
                            AndroidPushNotificationData.SetNoticeId(null);
                        });
                    });
                });
            }
            //A market research will only be present the first time an app is started from a push notication
            else if (AndroidPushNotificationData.GetCampaignId() != null)
            {
                await Task.Run(() =>
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // The campaign id, title and URL are passed to Init and then all three are
                        // cleared, so the campaign page is not opened again.
                        await XamvvmIoC.Resolve<IXamvvmPresenter>().Show<MarketResearchViewModel>(vm =>
                        {
                            vm.Init((int)AndroidPushNotificationData.GetCampaignId(),
                                AndroidPushNotificationData.GetCampaignTitle(),
                                AndroidPushNotificationData.GetCampaignUrl());

                            //Clear the CampaignId, CampaignTitle and CampaignUrl to release the camapign  
                            AndroidPushNotificationData.SetCampaignId(null);
                            AndroidPushNotificationData.SetCampaignTitle(null);
                            AndroidPushNotificationData.SetCampaignUrl(null);
                        });
                    });
                });
            }
        }

        /// <summary>
        /// Picks stop and station favourites whose latitude or longitude is missing or 0; for
        /// example, Latitude 0 with Longitude 12.3 qualifies. Their ids are then looked up in one
        /// network call. When nothing qualifies, the early return still runs the finally block, so
        /// RefreshFinished is sent even though RefreshStarted never was.
        /// </summary>
        private async Task GetFavouriteLocationsIfNeeded()
        {
            if (_favouritesChecked)
                return;

            _favouritesChecked = true;

            try
            {
                var favourites = _favouritesService.Value.Favourites.Where(x => x.FavoutireType == FavouriteType.StopId || x.FavoutireType == FavouriteType.StationStopId)
                                                                .Where(x => !x.Latitude.HasValue || !x.Longitude.HasValue || x.Latitude == 0 || x.Longitude == 0);

                var ids = new List<string>();
                var placeholders = new List<FavouritePlaceholder>();
                foreach (var item in favourites)
                {
                    var id = item.Identifier;
                    // An id starting with "ST:" is typed as a station stop even if the favourite
                    // was stored as a plain stop.
                    var placeholder = new FavouritePlaceholder
                    {
                        Id = id,
                        Type = item.FavoutireType == FavouriteType.StationStopId || id.StartsWith("ST:") ? FavouriteType.StationStopId : FavouriteType.StopId,
                        Name = item.Name,
                        Description = item.Description,
                        VehicleType = (int)item.VehicleType.GetValueOrDefault(),
                        ExtraData = item.ExtraData,
                    };
                    ids.Add(id);
                    placeholders.Add(placeholder);
                }

                if (!ids.Any())
                    return;

                var locations = await _networkService.Value.GetLocationsAsync(ids);
                // RefreshStarted is sent only after the network lookup has returned.
                MessagingCenter.Send(new FavouritesRefreshedMessage(FavouritesRefreshedMessage.FavouritesRefreshedStatus.RefreshStarted), "FavouritesRefreshedMessage");

                foreach (var favourite in placeholders)
                {
                    var networkLocation = locations.FirstOrDefault(x => x.Id == favourite.Id);
                    // A favourite is updated only if a location with the same Id came back with
                    // both coordinates non-null and non-zero; otherwise its stored coordinates are
                    // left unchanged.
                    if (networkLocation?.Position?.Lat != null && networkLocation?.Position?.Lng != null && networkLocation?.Position?.Lat != 0 && networkLocation?.Position?.Lng != 0)
                    {
                        // Each update has its own catch, so one bad favourite does not stop the
                        // others.
                        try
                        {
                            // Update the local copy of the favourites to reflect the latest location coordiantes
                            _favouritesService.Value.UpdateFavouriteLocation(favourite.Id, networkLocation.Position.Lat.Value, networkLocation.Position.Lng.Value);
                        }
                        catch (System.Exception ex)
                        {
                            this.LogError(ex, "HomeViewModel.GetFavouriteLocationsIfNeeded() Error updating favourite location: " + favourite.Id);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                this.LogError(ex, "HomeViewModel.GetFavouriteLocationsIfNeeded(): " + ex.Message);
            }
            finally
            {
                MessagingCenter.Send(new FavouritesRefreshedMessage(FavouritesRefreshedMessage.FavouritesRefreshedStatus.RefreshFinished), "FavouritesRefreshedMessage");
            }
        }

        /// <summary>
        /// Runs until HasSyncedFavouriteStops is set. The work is posted to the main thread and the
        /// await covers only the posting, so the rest of start-up does not wait for it.
        /// </summary>
        private async Task SyncFavouriteStopsIfNeeded()
        {
            if (_accountSettings.Value.HasSyncedFavouriteStops)
                return;

            // Fire and forget - the app will continue without the sync
            await Task.Run(() => Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    var favourites = _favouritesService.Value.Favourites.Where(x => x.FavoutireType == FavouriteType.StopId || x.FavoutireType == FavouriteType.StationStopId);

                    // The flag is set after the loop even when single stops fail, since those
                    // failures are caught and logged here. Only an exception outside the loop
                    // leaves the flag unset, which means the sync runs again on the next start-up.
                    foreach (var favouriteStop in favourites.ToList()) // ToList() allows removal of stops which are invalid
                    {
                        try
                        {
                            await _favouritesService.Value.SyncFavouriteStop(favouriteStop.FavoutireType, favouriteStop.Identifier);
                        }
                        catch (System.Exception ex)
                        {
                            this.LogError(ex, "HomeViewModel.SyncFavouriteStopsIfNeeded() Error updating favourite stop/station: " + favouriteStop.Id);
                        }
                    }
                    _accountSettings.Value.HasSyncedFavouriteStops = true;
                }
                catch (System.Exception ex)
                {
                    this.LogError(ex, "HomeViewModel.SyncFavouriteStopsIfNeeded(): " + ex.Message);
                }
            }));
        }

        /// <summary>
        /// Copies the fields of a favourite that lacks coordinates; entries are matched to network
        /// locations by Id.
        /// </summary>
        private class FavouritePlaceholder
        {
            public string Id;
            public FavouriteType Type;
            public string Name;
            public string Description;
            public int VehicleType;
            public string ExtraData;
        }
    }
}
