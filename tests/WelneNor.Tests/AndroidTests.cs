/*
 * Starts the app as the Android host does, then checks what its Android layer does. It checks that
 * the registered services come from the app's own assembly and that the status bar follows the
 * device theme. It runs stop alarms and the trip announcer as Android services and checks the
 * notifications they post, and it turns pushed notices into dialogs or notifications. Tests feed
 * positions through CrossGeolocator.Current and call PerformPause and PerformStop to put the app
 * in the background. They read posted notifications from NotificationManager.Shown, keyed by
 * notification id, and send their intents as taps. The class is in the DataTests collection, so
 * xUnit runs it one test at a time with that collection; this matters because the tests change
 * static state such as XamvvmIoC registrations, Permissions.Status and the theme.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.Speech.Tts;
using AndroidHost;
using Firebase.Messaging;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using WelvoTec.CALDAREL.API.Client.Models;
using WelvoTec.WelneNor.Common.Domain.Location;
using WelvoTec.WelneNor.Common.Interfaces;
using WelvoTec.WelneNor.CrossPlatform;
using WelvoTec.WelneNor.CrossPlatform.Extensions;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Messages;
using WelvoTec.WelneNor.CrossPlatform.Notifications;
using WelvoTec.WelneNor.CrossPlatform.Pages.PushedContent;
using WelvoTec.WelneNor.CrossPlatform.i18n;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.CrossPlatform.Services;
using WelvoTec.WelneNor.CrossPlatform.Themes;
using WelvoTec.WelneNor.CrossPlatform.Utility;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using WelvoTec.WelneNor.Data;
using WelvoTec.WelneNor.Droid;
using WelvoTec.WelneNor.Droid.Services.StopAlarm;
using WelvoTec.WelneNor.Droid.Services.TripAnnouncer;
using WelvoTec.WelneNor.Droid.Utilities;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamvvm;
using Xunit;

namespace WelneNor.Tests
{
    // The app as the Android host starts it: MainApplication and FormsApplicationActivity on the Android stand-in.
    [Collection(nameof(DataTests))]
    public class AndroidTests
    {
        /// <summary>
        /// Gives Host.Start no server URL, unlike the tests that pass ApiServerTests.Url, and
        /// throws the page log away unless a writer is given.
        /// </summary>
        static Activity Start(TextWriter output = null) => Host.Start(null, output ?? TextWriter.Null);

        /// <summary>
        /// Asks the activity's ActivityManager whether any running service is a T, so a test can
        /// check that a feature's service starts and stops with it.
        /// </summary>
        static bool Running<T>(Activity activity) => ((ActivityManager)activity.GetSystemService(Context.ActivityService)).RunningServices.Any(s => s is T);

        [Fact]
        public void TheAppStartsOnTheEndOfLifeScreenWithTheAndroidServicesRegistered()
        {
            var output = new StringWriter();

            Start(output);

            Assert.StartsWith("Page: EndOfLifePage", output.ToString());
            // Each service must be a type from MainApplication's assembly. A missing registration
            // resolves to null, and s.GetType() then fails the test with a NullReferenceException.
            Assert.All(new object[] { XamvvmIoC.Resolve<IPlatformInformation>(), XamvvmIoC.Resolve<IPushNotificationManager>(), XamvvmIoC.Resolve<IAnalytics>(),
                XamvvmIoC.Resolve<ISpeechService>(), XamvvmIoC.Resolve<IAccessibilityAnnouncer>(), XamvvmIoC.Resolve<IStopAlarm>(), XamvvmIoC.Resolve<ITripAnnouncer>(),
                XamvvmIoC.Resolve<IGeolocator>(), XamvvmIoC.Resolve<ILocalize>() }, s => Assert.Equal(typeof(MainApplication).Assembly, s.GetType().Assembly));
        }

        [Fact]
        public void WithTheDevicesThemeChosenTheAppTurnsDarkAndLightWithTheDevice()
        {
            // The account and its theme are stored before Start, so the app reads them while
            // starting; Theme is stored as an int, and Unspecified means follow the device.
            var settings = new AccountSettings(new Repository(), null);
            settings.Create("rider", "secret");
            settings.Theme = (int)OSAppTheme.Unspecified;
            var activity = (FormsAppCompatActivity)Start();

            Forms.ChangeTheme(OSAppTheme.Dark);
            // StatusBarColor holds an Android colour, so the Forms palette colour is converted
            // with ToAndroid before comparing.
            Assert.Equal(((Color)Colors.Instance["dark-background-card"]).ToAndroid(), activity.StatusBarColor);
            Forms.ChangeTheme(OSAppTheme.Light);
            Assert.Equal(((Color)Colors.Instance["brand-navy"]).ToAndroid(), activity.StatusBarColor);
        }

        [Fact]
        public void BeforeAnyAccountExistsTheAppStillTurnsDarkWithTheDevice()
        {
            var repository = new Repository();
            using (var transaction = repository.Transaction())
            {
                // Deleting every Configuration row in a committed transaction leaves no account,
                // the state this test needs.
                repository.DeleteAll<WelvoTec.WelneNor.Data.Models.Configuration>();
                transaction.Commit();
            }
            var activity = (FormsAppCompatActivity)Start();

            Forms.ChangeTheme(OSAppTheme.Dark);
            Assert.Equal(((Color)Colors.Instance["dark-background-card"]).ToAndroid(), activity.StatusBarColor);
            // Switches the static theme back to light without asserting, so the dark theme does
            // not carry over into later tests of the collection.
            Forms.ChangeTheme(OSAppTheme.Light);
        }

        [Fact]
        public async Task AStopAlarmTriggersWhenAPositionInsideItsRadiusArrivesAndItsServiceRunsMeanwhile()
        {
            var activity = Start();
            // LocationAlways is granted before Add, which is asserted to succeed and to start
            // StopAlarmService.
            Permissions.Status[typeof(Permissions.LocationAlways)] = PermissionStatus.Granted;
            var stopAlarm = XamvvmIoC.Resolve<IStopAlarm>();
            var alarm = new StopAlarmNotification("SI:101", new LatLngCommon(0, 0), "Keswell Road", VehicleType.Bus, 200);

            Assert.True(await stopAlarm.Add(alarm, CancellationToken.None));
            Assert.True(Running<StopAlarmService>(activity));
            // At the equator 0.003° of longitude is about 334 m, outside the alarm's 200 m radius,
            // so the alarm stays.
            CrossGeolocator.Current.Report(new Position(0, 0.003) { Timestamp = DateTimeOffset.Now });
            Assert.Contains(alarm, stopAlarm.Alarms);
            // 0.001° is about 111 m, inside 200 m, so the alarm triggers and is removed. With no
            // alarm left, StopAlarmService stops.
            CrossGeolocator.Current.Report(new Position(0, 0.001) { Timestamp = DateTimeOffset.Now });

            Assert.Empty(stopAlarm.Alarms);
            Assert.False(Running<StopAlarmService>(activity));
        }

        [Fact]
        public async Task StopAlarmsPausedOrTriggeredInTheBackgroundPostANotificationNamingTheirStop()
        {
            var activity = Start();
            Permissions.Status[typeof(Permissions.LocationAlways)] = PermissionStatus.Granted;
            var stopAlarm = XamvvmIoC.Resolve<IStopAlarm>();
            // The alarms are SI:200 to SI:202 at longitudes 0, 1 and 2 degrees. One degree is
            // about 111 km, so only Keswell Road is near the fix at 0.001°.
            var alarms = new[] { "Keswell Road", "Mill Lane", "Harbour" }.Select((name, i) => new StopAlarmNotification($"SI:20{i}", new LatLngCommon(0, i), name, VehicleType.Bus, 200)).ToList();
            foreach (var alarm in alarms)
                Assert.True(await stopAlarm.Add(alarm, CancellationToken.None));
            // Pausing and then stopping the activity puts the app in the background before the
            // alarms trigger or pause.
            activity.PerformPause();
            activity.PerformStop();

            CrossGeolocator.Current.Report(new Position(0, 0.001) { Timestamp = DateTimeOffset.Now });
            stopAlarm.PauseOnError("SI:201", StopAlarmStateChangedMessage.StopAlarmStateChangedReason.SignalLost);
            stopAlarm.PauseOnError("SI:202", StopAlarmStateChangedMessage.StopAlarmStateChangedReason.ExcessiveRunTime);

            var shown = ((NotificationManager)activity.GetSystemService(Context.NotificationService)).Shown;
            // Each notification is looked up under its alarm id's GetHashCode, which is the key
            // the alarm notifications are posted under.
            Assert.Equal(new[] { "You are within 200 m of Keswell Road.", "The stop alarm for Mill Lane has lost your location signal.", "The stop alarm for Harbour has been running for 45 minutes and has been turned off." },
                alarms.Select(a => shown[a.Id.GetHashCode()].Text));

            // The user taps Re-enable on Mill Lane's notification and Cancel on Harbour's.
            void Tap(string id, string action) => shown[id.GetHashCode()].Actions.Single(a => a.Title == action).ActionIntent.Send();
            // Tap finds the notification action by its title and sends that action's intent, as a
            // tap on the button would.
            Tap("SI:201", Strings.Prompt_Reenable_Title);
            Tap("SI:202", Strings.Prompt_Cancel_Title);
            Assert.True(alarms[1].IsActive);
            // Keswell Road triggered and Harbour was cancelled, so only the re-enabled Mill Lane
            // remains.
            Assert.Equal(new[] { alarms[1] }, stopAlarm.Alarms);
            Assert.DoesNotContain("SI:201".GetHashCode(), shown.Keys);
            // Cancels the re-enabled alarm so it does not outlive the test.
            stopAlarm.Cancel("SI:201");
        }

        // Keswell Road, Mill Lane and Harbour a minute apart from a minute ago, and the path through them.
        static (Trip Trip, string Path) KeswellTrip()
        {
            // Stop i has id SI:i and sequence i + 1. It is due i - 1 minutes from now (-1, 0 and
            // +1) and stands at longitude i × 0.01°, about 1.1 km apart.
            var stops = new[] { "Keswell Road", "Mill Lane", "Harbour" }.Select((name, i) =>
                new StopInfo(DateTime.UtcNow.AddMinutes(i - 1), i + 1, DepartureBoardingKind.None, new Stop($"SI:{i}", name, StopType.Bus, $"SI:{i}", "1", false, new LatLng(0, i * 0.01)))).ToList();
            // The path is the stop positions run through the app's Encode extension, the string
            // form announcer.Start takes.
            return (new Trip("T1", "KR", "Keswell", stops), stops.Select(s => new Position(0, s.Stop.Position.Lng.Value)).Encode());
        }

        [Fact]
        public async Task TheTripAnnouncerSpeaksTheNextStopAndItsArrivalAsPositionsAlongTheTripArrive()
        {
            var activity = Host.Start(ApiServerTests.Url, TextWriter.Null);
            var timetables = XamvvmIoC.Resolve<ITimetableService>();
            // Tomorrow's noon train from Keswell Central.
            var trip = await timetables.GetTripRealtimeAsync(ScreensPlanTests.TripId("KR", 1, "1200"));
            // The first leg of the trip runs from the first departure's stop to the second's.
            LatLng from = trip.Departures[0].Stop.Position, to = trip.Departures[1].Stop.Position;
            // Along places a point on the straight line between the two stops: share 0 is the
            // first stop and 1 the second. Each point is stamped with the current time.
            Position Along(double share) => new Position(from.Lat.Value + (to.Lat.Value - from.Lat.Value) * share, from.Lng.Value + (to.Lng.Value - from.Lng.Value) * share) { Timestamp = DateTimeOffset.Now };

            var announcer = XamvvmIoC.Resolve<ITripAnnouncer>();
            announcer.Start(trip, await timetables.GetTripMapPathAsync(trip.Id), "Keswell", "KR");

            Assert.True(Running<TripAnnouncerService>(activity));
            // Fixes are taken at most every 5 s: past half way to the train's first stop after Keswell Central, then within 1/4 of the leg from it.
            foreach (var (share, said) in new[] { (0.6, "Next stop Orrin Junction station"), (0.9, "Arriving at Orrin Junction station") })
            {
                // Each try moves 0.001 of the leg further on and waits 250 ms. After 40 tries (10
                // s) the phrase must have been spoken. The last fix is at 0.639 for the first
                // phrase and 0.939 for the second, still inside each range.
                for (var i = 0; i < 40 && !TextToSpeech.Spoken.Any(s => s.Trim().StartsWith(said)); i++)
                {
                    CrossGeolocator.Current.Report(Along(share + i * 0.001));
                    await Task.Delay(250);
                }
                Assert.Contains(TextToSpeech.Spoken, s => s.Trim().StartsWith(said));
            }
            announcer.Stop();
            // Stopping the announcer must also stop its Android service.
            Assert.False(Running<TripAnnouncerService>(activity));
        }

        [Fact]
        public void TappingThePausedTripAnnouncersNotificationAsksInTheAppToReenableOrCancelIt()
        {
            var activity = Start();
            var announcer = XamvvmIoC.Resolve<ITripAnnouncer>();
            var (trip, path) = KeswellTrip();
            announcer.Start(trip, path, "Keswell", "KR");
            activity.PerformPause();
            activity.PerformStop();
            // The pause happens while the app is in the background, so it is shown as a
            // notification.
            announcer.PauseOnError(Strings.TripAnnouncer_Paused_NoSignal);
            var paused = ((NotificationManager)activity.GetSystemService(Context.NotificationService)).Shown.Values.Single(n => n.Title == Strings.TripAnnouncer_Paused_Title);
            // Cancel, in the app's prompt, ends the announcer.
            UserDialogs.Answers.Enqueue(Strings.Prompt_Cancel_Title);

            // Sending the content intent acts as a tap on the notification. The app's prompt takes
            // the queued Cancel answer.
            paused.ContentIntent.Send();

            // A null trip id means the announcer has no trip any more.
            Assert.Null(announcer.GetTripId());
        }

        /// <summary>
        /// Hands a data message to the Firebase messaging service, as a push from the server would
        /// arrive, with notice id noticeId.
        /// </summary>
        static void PushNotice(int noticeId) => FirebaseMessagingService.Deliver(new RemoteMessage(new Dictionary<string, string>
            { ["type_id"] = "ServiceNotice", ["notice_id"] = noticeId.ToString(), ["alert"] = "Fewer Keswell line trains at weekends" }));

        [Fact]
        public async Task APushedNoticeInFrontIsADialogWhoseViewDetailsOpensTheNotice()
        {
            Start();
            // Without these registrations the app cannot build the notice page that the dialog's
            // View details opens.
            NavigationPageRegistrations.RegisterNavigationPages((XamvvmFormsRxUIFactory)XamvvmCore.CurrentFactory);
            // The next dialog is answered with View details.
            UserDialogs.Answers.Enqueue(Strings.PushAlert_ServiceNotice_ViewDetailsButton);

            PushNotice(2);

            // Screens.Until waits until the page on show is the NoticePage for notice 2.
            await Screens.Until(() => Host.Shown(Xamarin.Forms.Application.Current.MainPage) is NoticePage notice && notice.ViewModel?.NoticeId == 2);
        }

        [Fact]
        public async Task APushedNoticeBehindIsANotificationWhoseTapOpensTheNoticeOnAColdStart()
        {
            var activity = Host.Start(ApiServerTests.Url, TextWriter.Null);
            Environment.SetEnvironmentVariable("CALDAREL_CLIENT_SECRET", "c2NyZWVucw==");
            // The client secret is placed in the environment before RegisterAsync, which registers
            // a new device id with the test server.
            await XamvvmIoC.Resolve<IAccountService>().RegisterAsync(Guid.NewGuid().ToString());
            activity.PerformPause();
            activity.PerformStop();
            PushNotice(2);
            // This notification is keyed by the notice id 2, not by a hash as the stop alarm
            // notifications are.
            var notification = ((NotificationManager)activity.GetSystemService(Context.NotificationService)).Shown[2];
            // The app is closed: its activities are destroyed.
            ((ActivityManager)activity.GetSystemService(Context.ActivityService)).Activities.ToList().ForEach(a => a.PerformDestroy());

            // Sending the intent with every activity destroyed starts the app afresh from the
            // notification.
            notification.ContentIntent.Send();

            // Past the date check, as StartApp's last branch goes on for a registered account, the home screen shows the notice.
            XamvvmIoC.Resolve<IAccountSettings>().HomeScreen = 1;
            NavigationPageRegistrations.RegisterNavigationPages((XamvvmFormsRxUIFactory)XamvvmCore.CurrentFactory);
            var app = Xamarin.Forms.Application.Current;
            // The page for FavouritesViewModel becomes the home screen inside a navigation page,
            // onto which the notice is then expected to open.
            app.MainPage = new Xamarin.Forms.NavigationPage((Xamarin.Forms.Page)app.GetPageAsNewInstance<FavouritesViewModel>());
            await Screens.Until(() => Host.Shown(app.MainPage) is NoticePage notice && notice.ViewModel?.NoticeId == 2);
        }

        [Fact]
        public void ANoticeIntentFromThePendingIntentFactoryOpensTheNotice()
        {
            var activity = Start();
            // The navigation pages are registered past the date check, as StartApp's last branch does.
            NavigationPageRegistrations.RegisterNavigationPages((XamvvmFormsRxUIFactory)XamvvmCore.CurrentFactory);

            // The intent carries a ServiceNoticePushNotification for notice 1, and sending it must
            // land on NoticePage.
            new ViewModelPendingIntentFactory().Create<object>(activity, new ServiceNoticePushNotification("Buses replace trains", 1)).Send();

            Assert.IsType<NoticePage>(Host.Shown(Xamarin.Forms.Application.Current.MainPage));
        }

        [Fact]
        public void ASurveyPushedInTheBackgroundIsPostedUnderItsCampaign()
        {
            var activity = Start();
            var settings = XamvvmIoC.Resolve<IAccountSettings>();
            // An account and a profile with notification preferences are saved before the push
            // arrives.
            settings.Create("rider", "secret");
            settings.SaveProfile(new Profile(notificationPreferences: new NotificationPreferences(true, true, ServiceNoticeSeverity.Minor, new DaysOfWeek())));
            // The parser turns the raw push data into a survey notification for campaign 7.
            var survey = PushNotificationParser.Parse(new Dictionary<string, string> { { "type_id", "marketresearch" }, { "campaign_id", "7" }, { "title", "Your trip" }, { "alert", "Tell us about it" }, { "url", "https://example.org/survey" } });

            XamvvmIoC.Resolve<IPushNotificationManager>().PushReceived(survey, false, null, activity);

            // The notification is posted under the campaign id, 7, with the push's title.
            Assert.Equal("Your trip", ((NotificationManager)activity.GetSystemService(Context.NotificationService)).Shown[7].Title);
        }
    }
}
