using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Splat;
using WelvoTec.WelneNor.Common.AppObjects;
using WelvoTec.WelneNor.Common.Interfaces;
using WelvoTec.WelneNor.CrossPlatform;
using WelvoTec.WelneNor.CrossPlatform.Controls;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Notifications;
using WelvoTec.WelneNor.CrossPlatform.Pages;
using WelvoTec.WelneNor.CrossPlatform.Pages.Startup;
using WelvoTec.WelneNor.CrossPlatform.Platform;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Startup;
using WelvoTec.WelneNor.Data;
using WelvoTec.WelneNor.Data.Models;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Xamvvm;
using Xunit;

namespace WelneNor.Tests
{
    // The app as it starts on a device with no account yet, with the platform services the Android part registers answered as on a
    // device without a screen reader that declines push notifications, and its endpoint at the API
    // server stand-in.
    static class Screens
    {
        class Device : IPlatformInformation
        {
            public string AppVersion => "5.0.0";
            public DeviceType DeviceType => DeviceType.Android;
            public string OsVersion => "13";
            public int OsVersionBase => 13;
            public string DeviceId => "device";
            public double ScreenScale => 1;
            public void OpenLocationSettings() { }
            public void OpenAppStore() { }
            public bool IsLowQualityDevice() => false;
            public bool IsInForeground() => true;
            public bool IsLocationEnabled() => false;
        }

        class Announcer : IAccessibilityAnnouncer
        {
            public void AccessibilityLayoutChanged() { }
            public bool IsVoiceOverEnabled() => false;
            public void AccessibilityAnnouncement(string title, string text) { }
            public void AnnounceText(string text) { }
            public bool ForceAccessibilityFocus(object control) => false;
        }

        class Analytics : CrossAnalytics
        {
            public override string GenerateRecursiveErrorReport(Exception ex) => ex.Message;
        }

        class Push : CrossPushNotificationManager
        {
            public Push(IAccountSettings a, IUserDialogService d, IXamvvmPresenter p, IPlatformInformation i) : base(a, d, p, i) { }
            public override void EnableAsync() => NotifyRegistrationDenied();
            public override bool IsPushEnabled() => false;
            public override void PlatformInitialize() { }
            public override void PushAction(BasePushNotification n, string title, string message, Action open, object context = null) { }
        }

        class NoTestRunner : IModeDetector
        {
            public bool? InUnitTestRunner() => false;
        }

        // The tests run on the phone the host makes of the program's: in the network's region, with ReactiveUI
        // scheduling as on the device (its main-thread scheduler on the Forms main thread), not as it does when it
        // finds a test runner (on the current thread); the app's Android part is there for Forms.Init to register
        // its renderers.
        [ModuleInitializer]
        internal static void AsOnTheDevice()
        {
            AndroidHost.Host.AsAPhoneOfTheRegion();
            ModeDetector.OverrideModeDetector(new NoTestRunner());
            Registrar.ExtraAssemblies = new[] { typeof(WelvoTec.WelneNor.Droid.MainApplication).Assembly };
        }

        // The activity that loads the app onto the platform, as FormsApplicationActivity does.
        class Activity : FormsAppCompatActivity
        {
            public Activity(Xamarin.Forms.Application app) => LoadApplication(app);
        }

        public static WelvotecFormsApp Start(bool registered = false)
        {
            Forms.Init(null, null);
            // What the last test's app posted to the main thread runs before the data is reset.
            Xamarin.Forms.Device.InvokeOnMainThreadAsync(() => { }).Wait();
            Environment.SetEnvironmentVariable("CALDAREL_CLIENT_SECRET", "c2NyZWVucw==");
            XamvvmIoC.RegisterSingleton<IPlatformInformation, Device>();
            XamvvmIoC.RegisterSingleton<IAccessibilityAnnouncer, Announcer>();
            XamvvmIoC.RegisterSingleton<IAnalytics, Analytics>();
            XamvvmIoC.RegisterSingleton<IPushNotificationManager, Push>();
            var repository = new Repository();
            using (var transaction = repository.Transaction())
            {
                repository.DeleteAll<Endpoint>();
                repository.DeleteAll<Configuration>();
                repository.Insert(new Endpoint { CaldarelUrl = ApiServerTests.Url });
                transaction.Commit();
            }
            var app = new WelvotecFormsApp();
            new Activity(app);
            // A registered start goes on past the date check as StartApp's last branch does.
            if (registered)
            {
                XamvvmIoC.Resolve<IAccountService>().RegisterAsync(Guid.NewGuid().ToString()).Wait();
                NavigationPageRegistrations.RegisterNavigationPages((XamvvmFormsRxUIFactory)XamvvmCore.CurrentFactory);
            }
            return app;
        }

        // Read on the main thread, where the app changes its pages and lists.
        public static async Task Until(Func<bool> done)
        {
            Task<bool> Done() => Xamarin.Forms.Device.InvokeOnMainThreadAsync(done);
            for (var i = 0; i < 200 && !await Done(); i++)
                await Task.Delay(50);
            Assert.True(await Done());
        }

        public static Page Root(Page page) => ((NavigationPage)page).RootPage;
    }

    [Collection(nameof(DataTests))]
    public class ScreensStartupTests
    {
        [Fact]
        public void TheEndOfLifeScreenIsShownAtStart()
        {
            Assert.IsType<EndOfLifePage>(Screens.Root(Screens.Start().MainPage));
        }

        [Fact]
        public async Task TheRegistrationPageOpensTheConditionsAndItsButtonRegistersAndGoesOnToOnboarding()
        {
            var app = Screens.Start();
            var settings = XamvvmIoC.Resolve<IAccountSettings>();
            var page = (RegistrationPage)app.GetPageAsNewInstance<RegistrationViewModel>();
            app.MainPage = new NavigationPage(page);
            app.MainPage.SendAppearing();

            var link = page.FindByName<HyperlinkLabel>("linkLabel");
            var register = page.FindByName<Button>("registerButton");
            // Tapped once the page has bound its commands, as a user sees it.
            await Screens.Until(() => link.Command != null && register.Command != null);
            ((TapGestureRecognizer)link.GestureRecognizers.Single()).SendTapped(link);
            await Screens.Until(() => Xamarin.Essentials.Launcher.Opened.Any(u => u.AbsolutePath.EndsWith("conditions-of-use")));
            ((IButtonController)register).SendClicked();

            await Screens.Until(() => Screens.Root(app.MainPage) is OnboardingPage);
            Assert.True(settings.IsRegistered);
            Assert.Equal(settings.Username, (await XamvvmIoC.Resolve<IAccountService>().GetProfileAsync()).UserId);
        }

        [Fact]
        public async Task AgreeingToConditionsOpensTheTabsAtTheHomeScreen()
        {
            var app = Screens.Start(registered: true);
            var settings = XamvvmIoC.Resolve<IAccountSettings>();
            settings.TermsAndConditionsVersion = 0;
            settings.HomeScreen = 1;
            var page = (AgreeToConditionsPage)app.GetPageAsNewInstance<AgreeToConditionsViewModel>();

            // Tapped on the main thread, where the tabs are made as on the device.
            await Device.InvokeOnMainThreadAsync(() => page.ViewModel.AgreeCommand.Execute().Subscribe());

            var tabs = (TabbedNavigationPage)Screens.Root(app.MainPage);
            Assert.Equal(1, settings.TermsAndConditionsVersion);
            Assert.Same(tabs.Children[1], tabs.CurrentPage);
            Assert.IsType<FavouritesPage>(Screens.Root(tabs.CurrentPage));
        }

        [Fact]
        public void RetryAfterTheConditionsFailedToLoadReloadsThemWithoutAgreeing()
        {
            var app = Screens.Start(registered: true);
            var settings = XamvvmIoC.Resolve<IAccountSettings>();
            settings.TermsAndConditionsVersion = 0;
            var page = (AgreeToConditionsPage)app.GetPageAsNewInstance<AgreeToConditionsViewModel>();
            app.MainPage = new NavigationPage(page);
            app.MainPage.SendAppearing();
            var web = page.FindByName<HybridWebView>("WebView");
            var reloads = 0;
            ((IWebViewController)web).ReloadRequested += (s, e) => reloads++;
            ((IWebViewController)web).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, web.Source, page.ViewModel.Url, WebNavigationResult.Failure));

            ((IButtonController)page.FindByName<Button>("RetryButton")).SendClicked();

            Assert.Equal(1, reloads);
            Assert.Equal(0, settings.TermsAndConditionsVersion);
            Assert.Same(page, Screens.Root(app.MainPage));
        }
    }
}
