/*
 * Walks through onboarding data as a sequence: the previous, current and next items, the current
 * index, the count, and a last-item check, each optionally over every item through includeAll;
 * RequiresOnboarding and CompleteCurrentOnboarding decide whether the flow is needed and close the
 * current step.
 */
namespace WelvoTec.WelneNor.CrossPlatform.Interfaces
{
    public interface IOnboardingService
    {
        OnboardingData GetPreviousOnboardingData(bool includeAll = false);

        OnboardingData GetCurrentOnboardingData(bool includeAll = false);

        OnboardingData GetNextOnboardingData(bool includeAll = false);

        int GetCurrentOnboardingDataIndex(bool includeAll = false);

        int GetCurrentOnboardingDataCount(bool includeAll = false);

        bool IsLastOnboardingData(bool includeAll = false);

        bool RequiresOnboarding();

        void CompleteCurrentOnboarding();
    }
}
