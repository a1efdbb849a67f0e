/*
 * Presents onboarding entries as a browsable highlights sequence, passing includeAll to the
 * onboarding service in each override. Swiping left pushes a new instance of this page when a next
 * entry exists, and swiping right pops back or, on the first entry, closes the modal flow.
 */
using System.Threading.Tasks;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Startup;
using WelvoTec.WelneNor.Common.Interfaces;
using Xamvvm;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels.More
{
    public class HighlightsViewModel : OnboardingViewModel
    {
        #region Constructor

        public HighlightsViewModel(
            IAccountSettings accountSettings,
            IPlatformInformation platformInformation,
            ILocationPermissions locationPermissions,
            IUserDialogService userDialogService,
            IOnboardingService onboardingService) : base(accountSettings, platformInformation, locationPermissions, userDialogService, onboardingService)
        {
        }

        #endregion

        #region Overrides

        protected override OnboardingData GetOnboardingData()
        {
            return _onboardingService.GetCurrentOnboardingData(includeAll: true);
        }

        protected override async Task SwipeLeft()
        {
            // The returned entry is only tested for null here, not passed on.
            if (_onboardingService.GetNextOnboardingData(includeAll: true) != null)
            {
                await this.PushPageAsNewInstanceAsync(null, true);
            }
        }

        protected override async Task SwipeRight()
        {
            if (_onboardingService.GetPreviousOnboardingData(includeAll: true) != null)
            {
                await this.PopPageAsync(true);
            }
            else
            {
                // No previous entry means this is the first page, so the whole modal highlights
                // stack is dismissed instead of popping one page.
                await this.PopModalPageAsync(true);
            }
        }

        protected override async Task GoToApp(bool skipped)
        {
            // Marks the current onboarding complete before the modal closes.
            _onboardingService.CompleteCurrentOnboarding();
            await this.PopModalPageAsync(true);
        }

        #endregion
    }
}
