/*
 * Shows one onboarding step, reading its title, text, images, position and last-step flag from the
 * onboarding service while the view model is being constructed. Moving forward pushes a fresh
 * instance of this view model and moving back pops the current page, each only when the service
 * reports a neighbouring step, so the navigation stack holds one page per visited step. Skipping
 * and completing share one exit path. That path stores the app version as the onboarded version,
 * tells the service onboarding is complete, registers the app's navigation pages and swaps the
 * main page for the tabbed navigation page. Subclasses can change the data source and each step
 * through the virtual members.
 */
using System.Reactive;
using System.Threading.Tasks;
using WelvoTec.WelneNor.Common.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Resources;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Xamarin.Forms;
using Xamvvm;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels.Startup
{
    public class OnboardingViewModel : BaseRxViewModel
    {
        #region Services And Settings

        protected readonly IAccountSettings _accountSettings;
        protected readonly IPlatformInformation _platformInformation;
        protected readonly ILocationPermissions _locationPermissions;
        protected readonly IUserDialogService _userDialogService;
        protected readonly IOnboardingService _onboardingService;

        #endregion

        #region PageService Properties

        public override string AnalyticsTitle => string.Empty;

        #endregion

        #region Model Properties

        [Reactive]
        public string Header { get; set; }
        [Reactive]
        public string Description { get; set; }
        [Reactive]
        public string HeroImage { get; set; }
        /// <summary>
        /// Theme variants are built by suffix: a HeroImage of "intro" gives "intro_light.png" and
        /// "intro_dark.png". These getters raise no change notification of their own, unlike the
        /// [Reactive] properties they read.
        /// </summary>
        public string HeroImageLight => $"{HeroImage}_light.png";
        public string HeroImageDark => $"{HeroImage}_dark.png";
        [Reactive]
        public string IconImage { get; set; }
        public string IconImageLight => $"{IconImage}_light.png";
        public string IconImageDark => $"{IconImage}_dark.png";
        [Reactive]
        public string BackgroundImage { get; set; }
        public string BackgroundImageLight => $"{BackgroundImage}_light.png";
        public string BackgroundImageDark => $"{BackgroundImage}_dark.png";
        [Reactive]
        public int Index { get; set; }
        [Reactive]
        public bool IsLast { get; set; }

        #endregion

        #region Command Properties

        public ReactiveCommand<Unit,Unit> SwipeLeftCommand { get; private set; }
        public ReactiveCommand<Unit,Unit> SwipeRightCommand { get; private set; }
        public ReactiveCommand<Unit,Unit> SkippedCommand { get; private set; }
        public ReactiveCommand<Unit,Unit> CompleteCommand { get; private set; }

        #endregion

        #region Construction

        public OnboardingViewModel(
            IAccountSettings accountSettings,
            IPlatformInformation platformInformation,
            ILocationPermissions locationPermissions,
            IUserDialogService userDialogService,
            IOnboardingService onboardingService
            )
        {
            _accountSettings = accountSettings;
            _platformInformation = platformInformation;
            _locationPermissions = locationPermissions;
            _userDialogService = userDialogService;
            _onboardingService = onboardingService;

            #region Link Commands

            // Each command delivers its results on the main-thread scheduler and is added to
            // EventSubscriptions, so it is disposed along with the view model's other
            // subscriptions.
            SwipeLeftCommand = ReactiveCommand.CreateFromTask(SwipeLeft, null, RxApp.MainThreadScheduler);
            SwipeLeftCommand.DisposeWith(EventSubscriptions);

            SwipeRightCommand = ReactiveCommand.CreateFromTask(SwipeRight, null, RxApp.MainThreadScheduler);
            SwipeRightCommand.DisposeWith(EventSubscriptions);

            SkippedCommand = ReactiveCommand.CreateFromTask(Skipped, null, RxApp.MainThreadScheduler);
            SkippedCommand.DisposeWith(EventSubscriptions);

            CompleteCommand = ReactiveCommand.CreateFromTask(Complete, null, RxApp.MainThreadScheduler);
            CompleteCommand.DisposeWith(EventSubscriptions);

            #endregion

            // GetOnboardingData is virtual and called from the constructor, so an override runs
            // before any derived constructor body and must not rely on fields that body sets.
            Init(GetOnboardingData());
        }

        protected virtual OnboardingData GetOnboardingData()
        {
            return _onboardingService.GetCurrentOnboardingData(false);
        }

        void Init(OnboardingData onboardingData)
        {
            Header = onboardingData.Title;
            Description = onboardingData.Description;
            IconImage = onboardingData.IconImage;
            HeroImage = onboardingData.HeroImage;
            BackgroundImage = onboardingData.BackgroundImage;

            // Index and IsLast come from separate service calls, so they match the step read above
            // only if the service state has not changed in between.
            Index = _onboardingService.GetCurrentOnboardingDataIndex(false);
            IsLast = _onboardingService.IsLastOnboardingData(false);
        }

        #endregion

        #region Command Actions and Methods

        protected virtual async Task SwipeLeft()
        {
            // A forward swipe is ignored when there is no next step; otherwise the new instance's
            // constructor reads whatever step the service reports as current at that moment.
            if (_onboardingService.GetNextOnboardingData(false) != null)
            {
                await this.PushPageAsNewInstanceAsync<OnboardingViewModel>();
            }
        }

        protected virtual async Task SwipeRight()
        {
            // A backward swipe is ignored when there is no previous step; popping returns to the
            // earlier instance, which keeps the data it read when it was built.
            if (_onboardingService.GetPreviousOnboardingData(false) != null)
            {
                await this.PopPageAsync();
            }
        }

        async Task Skipped()
        {
            await GoToApp(true);
        }

        async Task Complete()
        {
            await GoToApp(false);
        }

        protected virtual async Task GoToApp(bool skipped)
        {
            // The overlay is shown and the method yields briefly before the settings writes and
            // the page swap below.
            _userDialogService.ShowModalOverlay(Strings.Modal_Loading);
            await Task.Delay(100);

            _accountSettings.OnboardedVersion = _platformInformation.AppVersion;
            _onboardingService.CompleteCurrentOnboarding();

            // The cast requires the current Xamvvm factory to be an XamvvmFormsRxUIFactory; any
            // other factory throws InvalidCastException here, after onboarding has already been
            // marked complete.
            NavigationPageRegistrations.RegisterNavigationPages((XamvvmFormsRxUIFactory)XamvvmCore.CurrentFactory);

            // Replacing MainPage drops the whole onboarding navigation stack, so the swipe history
            // is gone from this point on.
            Application.Current.MainPage = new NavigationPage(this.GetPageAsNewInstance<TabbedNavigationViewModel>() as Page);

            if (skipped)
                Analytics.RecordEvent(AnalyticsResources.OnboardingCategory, "Skipped", _platformInformation.AppVersion);
            else
                Analytics.RecordEvent(AnalyticsResources.OnboardingCategory, "Completed", _platformInformation.AppVersion);

            // NOTE: We need to delay this for a bit to ensure that the pushed location list executes its final navigation steps
            await Task.Delay(100);

            _userDialogService.DismissModalOverlay();
        }

        #endregion
    }
}
