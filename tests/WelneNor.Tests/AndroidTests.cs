using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Speech.Tts;
using AndroidHost;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using WelvoTec.CALDAREL.API.Client.Models;
using WelvoTec.WelneNor.Common.Domain.Location;
using WelvoTec.WelneNor.Common.Interfaces;
using WelvoTec.WelneNor.CrossPlatform;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Notifications;
using WelvoTec.WelneNor.CrossPlatform.Pages.PushedContent;
using WelvoTec.WelneNor.CrossPlatform.i18n;
using WelvoTec.WelneNor.Droid;
using WelvoTec.WelneNor.Droid.Services.StopAlarm;
using WelvoTec.WelneNor.Droid.Services.TripAnnouncer;
using WelvoTec.WelneNor.Droid.Utilities;
using Xamarin.Essentials;
using Xamvvm;
using Xunit;

namespace WelneNor.Tests
{
    // The app as the Android host starts it: MainApplication and FormsApplicationActivity on the Android stand-in.
    [Collection(nameof(DataTests))]
    public class AndroidTests
    {
        static Activity Start(TextWriter output = null) => Host.Start(null, output ?? TextWriter.Null);

        static bool Running<T>(Activity activity) => ((ActivityManager)activity.GetSystemService(Context.ActivityService)).RunningServices.Any(s => s is T);

        [Fact]
        public void TheAppStartsOnTheEndOfLifeScreenWithTheAndroidServicesRegistered()
        {
            var output = new StringWriter();

            Start(output);

            Assert.StartsWith("Page: EndOfLifePage", output.ToString());
            Assert.All(new object[] { XamvvmIoC.Resolve<IPlatformInformation>(), XamvvmIoC.Resolve<IPushNotificationManager>(), XamvvmIoC.Resolve<IAnalytics>(),
                XamvvmIoC.Resolve<ISpeechService>(), XamvvmIoC.Resolve<IAccessibilityAnnouncer>(), XamvvmIoC.Resolve<IStopAlarm>(), XamvvmIoC.Resolve<ITripAnnouncer>(),
                XamvvmIoC.Resolve<IGeolocator>(), XamvvmIoC.Resolve<ILocalize>() }, s => Assert.Equal(typeof(MainApplication).Assembly, s.GetType().Assembly));
        }

        [Fact]
        public async Task AStopAlarmTriggersWhenAPositionInsideItsRadiusArrivesAndItsServiceRunsMeanwhile()
        {
            var activity = Start();
            Permissions.Status[typeof(Permissions.LocationAlways)] = PermissionStatus.Granted;
            var stopAlarm = XamvvmIoC.Resolve<IStopAlarm>();
            var alarm = new StopAlarmNotification("SI:101", new LatLngCommon(0, 0), "Keswell Road", VehicleType.Bus, 200);

            Assert.True(await stopAlarm.Add(alarm, CancellationToken.None));
            Assert.True(Running<StopAlarmService>(activity));
            CrossGeolocator.Current.Report(new Position(0, 0.003) { Timestamp = DateTimeOffset.Now });
            Assert.Contains(alarm, stopAlarm.Alarms);
            CrossGeolocator.Current.Report(new Position(0, 0.001) { Timestamp = DateTimeOffset.Now });

            Assert.Empty(stopAlarm.Alarms);
            Assert.False(Running<StopAlarmService>(activity));
        }

        [Fact]
        public async Task TheTripAnnouncerSpeaksTheNextStopAndItsArrivalAsPositionsAlongTheTripArrive()
        {
            var activity = Host.Start(ApiServerTests.Url, TextWriter.Null);
            var timetables = XamvvmIoC.Resolve<ITimetableService>();
            // Tomorrow's noon train from Keswell Central.
            var trip = await timetables.GetTripRealtimeAsync(ScreensPlanTests.TripId("KR", 1, "1200"));
            LatLng from = trip.Departures[0].Stop.Position, to = trip.Departures[1].Stop.Position;
            Position Along(double share) => new Position(from.Lat.Value + (to.Lat.Value - from.Lat.Value) * share, from.Lng.Value + (to.Lng.Value - from.Lng.Value) * share);

            var announcer = XamvvmIoC.Resolve<ITripAnnouncer>();
            announcer.Start(trip, await timetables.GetTripMapPathAsync(trip.Id), "Keswell", "KR");

            Assert.True(Running<TripAnnouncerService>(activity));
            // Fixes are taken at most every 5 s: past half way to the train's first stop after Keswell Central, then within 1/4 of the leg from it.
            foreach (var (share, said) in new[] { (0.6, "Next stop Orrin Junction station"), (0.9, "Arriving at Orrin Junction station") })
            {
                for (var i = 0; i < 40 && !TextToSpeech.Spoken.Any(s => s.Trim().StartsWith(said)); i++)
                {
                    CrossGeolocator.Current.Report(Along(share + i * 0.001));
                    await Task.Delay(250);
                }
                Assert.Contains(TextToSpeech.Spoken, s => s.Trim().StartsWith(said));
            }
            announcer.Stop();
            Assert.False(Running<TripAnnouncerService>(activity));
        }

        [Fact]
        public void ANoticeIntentFromThePendingIntentFactoryOpensTheNotice()
        {
            var activity = Start();
            // The navigation pages are registered past the date check, as StartApp's last branch does.
            NavigationPageRegistrations.RegisterNavigationPages((XamvvmFormsRxUIFactory)XamvvmCore.CurrentFactory);

            new ViewModelPendingIntentFactory().Create<object>(activity, new ServiceNoticePushNotification("Buses replace trains", 1)).Send();

            Assert.IsType<NoticePage>(Host.Shown(Xamarin.Forms.Application.Current.MainPage));
        }
    }
}
