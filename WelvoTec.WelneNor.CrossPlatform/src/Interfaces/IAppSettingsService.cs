/*
 * App-wide settings: the site alert with its last update time and last dismissed id, the last
 * active view model, the last crash report, and the results of the upgrade check; ShowBetaFeatures
 * is a query method, not a settable property.
 */
using System;
using WelvoTec.WelneNor.Common.Utility;
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform.Interfaces
{
    public interface IAppSettingsService
    {
        SiteAlert SiteAlert { get; set; }

        DateTime SiteAlertLastUpdatedUtc { get; set; }

        int LastDismissedSiteAlertId { get; set; }

        string LastActiveViewModel { get; set; }

        AppCenterCrashReport LastCrashReport { get; set; }

        string UpgradeVersionChecked { get; set; }

        bool UpgradeRequired { get; set; }

        string UpgradeMessage { get; set; }

        bool IsPrerelease { get; set; }

        bool ShowBetaFeatures();
    }
}
