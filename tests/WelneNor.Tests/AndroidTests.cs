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
using WelvoTec.WelneNor.CrossPlatform.Extensions;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Notifications;
using WelvoTec.WelneNor.CrossPlatform.Pages.PushedContent;
using WelvoTec.WelneNor.CrossPlatform.Services;
using WelvoTec.WelneNor.CrossPlatform.Themes;
using WelvoTec.WelneNor.CrossPlatform.i18n;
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
        public void WithTheDevicesThemeChosenTheAppTurnsDarkAndLightWithTheDevice()
        {
            var settings = new AccountSettings(new Repository(), null);
            settings.Create("rider", "secret");
            settings.Theme = (int)OSAppTheme.Unspecified;
            var activity = (FormsAppCompatActivity)Start();

            Forms.ChangeTheme(OSAppTheme.Dark);
            Assert.Equal(((Color)Colors.Instance["dark-background-card"]).ToAndroid(), activity.StatusBarColor);
            Forms.ChangeTheme(OSAppTheme.Light);
            Assert.Equal(((Color)Colors.Instance["brand-navy"]).ToAndroid(), activity.StatusBarColor);
        }

        [Fact]
        public async Task AStopAlarmTriggersWhenAPositionInsideItsRadiusArrivesAndItsServiceRunsMeanwhile()
        {
            var activity = Start();
            Permissions.Status[typeof(Permissions.LocationAlways)] = PermissionStatus.Granted;
            var stopAlarm = XamvvmIoC.Resolve<IStopAlarm>();
            var alarm = new StopAlarmNotification("SP:101", new LatLngCommon(0, 0), "Keswell Road", VehicleType.Bus, 200);

            Assert.True(await stopAlarm.Add(alarm, CancellationToken.None));
            Assert.True(Running<StopAlarmService>(activity));
            CrossGeolocator.Current.Report(new Position(0, 0.003) { Timestamp = DateTimeOffset.Now });
            Assert.Contains(alarm, stopAlarm.Alarms);
            CrossGeolocator.Current.Report(new Position(0, 0.001) { Timestamp = DateTimeOffset.Now });

            Assert.Empty(stopAlarm.Alarms);
            Assert.False(Running<StopAlarmService>(activity));
        }

        [Fact]
        public async Task TheTripAnnouncerSpeaksTheNextStopAsPositionsAlongTheTripArrive()
        {
            var activity = Start();
            var stops = new[] { "Keswell Road", "Mill Lane", "Harbour" }.Select((name, i) =>
                new StopInfo(DateTime.UtcNow.AddMinutes(i - 1), i + 1, DepartureBoardingKind.None, new Stop($"SP:{i}", name, StopType.Bus, $"SP:{i}", "1", false, new LatLng(0, i * 0.01)))).ToList();
            var path = stops.Select(s => new Position(0, s.Stop.Position.Lng.Value)).Encode();

            var announcer = XamvvmIoC.Resolve<ITripAnnouncer>();
            announcer.Start(new Trip("T1", "KR", "Keswell", stops), path, "Keswell", "KR");

            Assert.True(Running<TripAnnouncerService>(activity));
            // Fixes are taken at most every 5 s; these move towards Mill Lane, still over 1/4 of the leg from it.
            for (var i = 0; i < 40 && !TextToSpeech.Spoken.Any(s => s.Trim() == "Next stop Mill Lane"); i++)
            {
                CrossGeolocator.Current.Report(new Position(0, 0.0055 + i * 0.00004));
                await Task.Delay(250);
            }
            Assert.Contains(TextToSpeech.Spoken, s => s.Trim() == "Next stop Mill Lane");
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
