/*
 * Chooses which onboarding pages to show and lets the UI step through them, keeping the chosen
 * pages and the current position in the Xamarin.Forms application properties. Each navigation or
 * query method first calls InitialiseOnboardingData, which fills the cache only when it is absent,
 * so the page set fixed by the first call stays until CompleteCurrentOnboarding marks every cached
 * page's feature as used and removes both keys. With includeAll the cache holds every page, with
 * beta pages left out unless beta features are shown. Otherwise a first-time user gets the initial
 * set and a returning user gets pages not yet seen.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.Common.Interfaces;

namespace WelvoTec.WelneNor.CrossPlatform.Services
{
    public class OnboardingService : IOnboardingService
    {
        /// <summary>
        /// Defines the max number of pages that can be displayed before requiring another app launch
        /// </summary>
        const int ONBOARDING_PAGES = 4;

        /// <summary>
        /// Store the list of OnboardingPages in the Application Properties when user onboarding is triggered
        /// </summary>
        const string ONBOARDING_DATA_CACHE_KEY = "OnboardingDataCache";

        /// <summary>
        /// Store the current index in the list of OnboardingPages in the Application Properties when user onboarding is triggered
        /// </summary>
        const string ONBOARDING_DATA_INDEX_KEY = "OnboardingDataIndex";

        private readonly IFeatureUsedService _featureUsedService;
        private readonly IAppSettingsService _appSettingsService;
        private readonly IAccountSettings _accountSettings;
        private readonly IPlatformInformation _platformInformation;

        public OnboardingService(IFeatureUsedService featureUsedService, IAppSettingsService appSettingsService, IAccountSettings accountSettings, IPlatformInformation platformInformation)
        {
            _featureUsedService = featureUsedService;
            _appSettingsService = appSettingsService;
            _accountSettings = accountSettings;
            _platformInformation = platformInformation;
        }

        /// <summary>
        /// Pages for a first-time user: drops upgrade-only and beta-only pages, sorts by Order and
        /// keeps at most ONBOARDING_PAGES. For example, six eligible pages give the four with the
        /// lowest Order.
        /// </summary>
        public OnboardingData[] GetInitialOnboardingData()
        {
            var all = OnboardingPages.GetAllOnboardingData();
            return all
                        .Where(x => !x.UpgradeOnly && !x.BetaOnly)
                        .OrderBy(x => x.Order)
                        .Take(ONBOARDING_PAGES)
                        .ToArray();
        }

        /// <summary>
        /// Returns the next set of Onboarding Data that Has not been displayed yet on this device.
        /// Very useful to show New features since last time the app was launched
        /// </summary>
        public OnboardingData[] GetUnseenOnboardingData()
        {
            // Candidates are the upgrade-only pages plus any page whose Title equals the Covid19
            // page's title, whatever that page's UpgradeOnly flag is.
            var all = OnboardingPages.GetAllOnboardingData()
                            .Where(x => x.UpgradeOnly || x.Title == OnboardingPages.Covid19Onboarding.Title)
                            .ToArray();

            if (!_appSettingsService.ShowBetaFeatures())
            {
                all = all.Where(x => !x.BetaOnly).ToArray();
            }

            // Build the records with the HasBeenUsedBefore
            foreach (var item in all)
            {
                // The flag is set on every candidate before the checks below read
                // HasBeenDisplayedBefore.Value, which needs a value to be present.
                item.HasBeenDisplayedBefore = _featureUsedService.HasBeenUsed(item.Feature);
            }

            // If all features have been displayed before... don't show anything!
            if (all.Count(x => x.HasBeenDisplayedBefore.Value) == all.Length)
            {
                return null;
            }

            return all.Where(x => !x.HasBeenDisplayedBefore.Value)
                      .OrderBy(x => x.Order)
                      .Take(ONBOARDING_PAGES)
                      .ToArray();
        }

        /// <summary>
        /// Writing the cache always resets the index to 0, so stepping starts again at the first
        /// page.
        /// </summary>
        private void CacheOnboardingData(OnboardingData[] onboardingData)
        {
            Xamarin.Forms.Application.Current.Properties[ONBOARDING_DATA_CACHE_KEY] = onboardingData;
            Xamarin.Forms.Application.Current.Properties[ONBOARDING_DATA_INDEX_KEY] = 0;
        }

        private void InitialiseOnboardingData(bool includeAll)
        {            
            if (!Xamarin.Forms.Application.Current.Properties.ContainsKey(ONBOARDING_DATA_CACHE_KEY))
            {
                if (includeAll)
                {
                    if(!_appSettingsService.ShowBetaFeatures())
                    {
                        CacheOnboardingData(OnboardingPages.GetAllOnboardingData().Where(x => !x.BetaOnly).ToArray());
                    }
                    else
                    {
                        CacheOnboardingData(OnboardingPages.GetAllOnboardingData());
                    }
                }
                else if (RequiresOnboarding())
                {
                    if (!_accountSettings.HasOnboarded)
                    {
                        CacheOnboardingData(GetInitialOnboardingData());
                    }
                    else
                    {
                        CacheOnboardingData(GetUnseenOnboardingData());
                    }
                }
            }
        }

        public OnboardingData GetPreviousOnboardingData(bool includeAll)
        {
            InitialiseOnboardingData(includeAll);

            var onboardingData = Xamarin.Forms.Application.Current.Properties[ONBOARDING_DATA_CACHE_KEY] as OnboardingData[];
            int currentIndex = (int)Xamarin.Forms.Application.Current.Properties[ONBOARDING_DATA_INDEX_KEY];

            // Index 0 is the first page, so nothing comes before it and the index stays as it is.
            // For example, index 2 becomes 1 and page 1 is returned.
            if (currentIndex > 0)
            {
                Xamarin.Forms.Application.Current.Properties[ONBOARDING_DATA_INDEX_KEY] = --currentIndex;
                return onboardingData[currentIndex];
            }

            return null;
        }

        public OnboardingData GetCurrentOnboardingData(bool includeAll)
        {
            InitialiseOnboardingData(includeAll);

            var onboardingData = Xamarin.Forms.Application.Current.Properties[ONBOARDING_DATA_CACHE_KEY] as OnboardingData[];
            // A cached null, or a value that is not an OnboardingData array (the as cast gives
            // null), returns null instead of being indexed.
            if(onboardingData != null)
            {
                int currentIndex = (int)Xamarin.Forms.Application.Current.Properties[ONBOARDING_DATA_INDEX_KEY];
                return onboardingData[currentIndex];
            }

            return null;
        }

        public OnboardingData GetNextOnboardingData(bool includeAll)
        {
            InitialiseOnboardingData(includeAll);

            var onboardingData = Xamarin.Forms.Application.Current.Properties[ONBOARDING_DATA_CACHE_KEY] as OnboardingData[];
            int currentIndex = (int)Xamarin.Forms.Application.Current.Properties[ONBOARDING_DATA_INDEX_KEY];

            // Stops at the last page. With 3 pages, index 1 moves to 2 and page 2 is returned,
            // while index 2 returns null and stays at 2.
            if (currentIndex < (onboardingData.Length - 1))
            {
                Xamarin.Forms.Application.Current.Properties[ONBOARDING_DATA_INDEX_KEY] = ++currentIndex;
                return onboardingData[currentIndex];
            }

            return null;
        }

        public int GetCurrentOnboardingDataIndex(bool includeAll)
        {
            InitialiseOnboardingData(includeAll);
            // Turns the zero-based stored index into a one-based position; a stored 0 gives 1.
            return (int)Xamarin.Forms.Application.Current.Properties[ONBOARDING_DATA_INDEX_KEY] + 1;
        }

        public int GetCurrentOnboardingDataCount(bool includeAll)
        {
            InitialiseOnboardingData(includeAll);
            return (Xamarin.Forms.Application.Current.Properties[ONBOARDING_DATA_CACHE_KEY] as OnboardingData[]).Length;
        }

        public bool IsLastOnboardingData(bool includeAll)
        {
            InitialiseOnboardingData(includeAll);

            var onboardingData = Xamarin.Forms.Application.Current.Properties[ONBOARDING_DATA_CACHE_KEY] as OnboardingData[];
            int currentIndex = (int)Xamarin.Forms.Application.Current.Properties[ONBOARDING_DATA_INDEX_KEY];

            // Uses >= so that an empty array, where Length - 1 is -1, also counts as being on the
            // last page.
            return currentIndex >= (onboardingData.Length - 1);
        }

        /// <summary>
        /// A user who has onboarded needs onboarding again only when the recorded onboarded version
        /// differs from the running app version, and then only if some page is still unseen.
        /// </summary>
        public bool RequiresOnboarding()
        {
            if (!_accountSettings.HasOnboarded)
            {
                // Never been onboarded. Requires onboarding.
                return true;
            }
            else if (_accountSettings.OnboardedVersion != _platformInformation.AppVersion)
            {
                // App Updated.

                // Have any of the features not been displayed yet?
                return (GetUnseenOnboardingData() != null);
            }

            // Already been onboarded and app hasn't updated. No need for onboarding
            return false;
        }

        public void CompleteCurrentOnboarding()
        {
            // Marking each cached page's feature as used is what makes GetUnseenOnboardingData
            // leave those pages out later. Removing both keys lets the next call build a fresh
            // cache.
            if (Xamarin.Forms.Application.Current.Properties.ContainsKey(ONBOARDING_DATA_CACHE_KEY))
            {
                var onboardingData = Xamarin.Forms.Application.Current.Properties[ONBOARDING_DATA_CACHE_KEY] as OnboardingData[];
                foreach (var data in onboardingData)
                {
                    _featureUsedService.MarkAsUsed(data.Feature);
                }

                if (Xamarin.Forms.Application.Current.Properties.ContainsKey(ONBOARDING_DATA_INDEX_KEY))
                {
                    Xamarin.Forms.Application.Current.Properties.Remove(ONBOARDING_DATA_INDEX_KEY);
                }

                Xamarin.Forms.Application.Current.Properties.Remove(ONBOARDING_DATA_CACHE_KEY);
            }
        }
    }
}
