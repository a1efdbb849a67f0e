/*
 * Persists small app-wide values as key-value pairs through the cross-platform settings plugin.
 * Each key is the property's own name via nameof, so renaming a property changes its key and
 * earlier stored values are no longer found. Simple values are stored directly and read back with
 * a default when absent. SiteAlert and LastCrashReport are stored as JSON strings and deserialized
 * on every read.
 */
using Newtonsoft.Json;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System;
using System.Collections.Generic;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.Common.Utility;
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform.Services
{
    public class AppSettingsService : IAppSettingsService
    {
        /// <summary>
        /// Resolved on each access, so every property uses whatever CrossSettings.Current returns
        /// at that moment.
        /// </summary>
        private static ISettings AppSettings => CrossSettings.Current;

        public DateTime SiteAlertLastUpdatedUtc
        {
            get => AppSettings.GetValueOrDefault(nameof(SiteAlertLastUpdatedUtc), default(DateTime));
            set => AppSettings.AddOrUpdateValue(nameof(SiteAlertLastUpdatedUtc), value);
        }

        public int LastDismissedSiteAlertId
        {
            get => AppSettings.GetValueOrDefault(nameof(LastDismissedSiteAlertId), 0);
            set => AppSettings.AddOrUpdateValue(nameof(LastDismissedSiteAlertId), value);
        }

        public SiteAlert SiteAlert
        {
            get => JsonConvert.DeserializeObject<SiteAlert>(AppSettings.GetValueOrDefault(nameof(SiteAlert), string.Empty));
            // Each read deserializes a fresh object, so changes made to a returned SiteAlert are
            // not stored until it is assigned back.
            set => AppSettings.AddOrUpdateValue(nameof(SiteAlert), JsonConvert.SerializeObject(value));
        }

        public string LastActiveViewModel
        {
            get => AppSettings.GetValueOrDefault(nameof(LastActiveViewModel), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(LastActiveViewModel), value);
        }
        public AppCenterCrashReport LastCrashReport
        {
            get => JsonConvert.DeserializeObject<AppCenterCrashReport>(AppSettings.GetValueOrDefault(nameof(LastCrashReport), string.Empty));
            set => AppSettings.AddOrUpdateValue(nameof(LastCrashReport), JsonConvert.SerializeObject(value));
        }

        public string UpgradeVersionChecked
        {
            get => AppSettings.GetValueOrDefault(nameof(UpgradeVersionChecked), "");
            set => AppSettings.AddOrUpdateValue(nameof(UpgradeVersionChecked), value);
        }

        public bool UpgradeRequired
        {
            get => AppSettings.GetValueOrDefault(nameof(UpgradeRequired), false);
            set => AppSettings.AddOrUpdateValue(nameof(UpgradeRequired), value);
        }

        public string UpgradeMessage
        {
            get => AppSettings.GetValueOrDefault(nameof(UpgradeMessage), "");
            set => AppSettings.AddOrUpdateValue(nameof(UpgradeMessage), value);
        }

        public bool IsPrerelease
        {
            get => AppSettings.GetValueOrDefault(nameof(IsPrerelease), false);
            set => AppSettings.AddOrUpdateValue(nameof(IsPrerelease), value);
        }

        /// <summary>
        /// Beta features are shown exactly when IsPrerelease is stored as true; it reads as false
        /// when never set.
        /// </summary>
        public bool ShowBetaFeatures()
        {
            return IsPrerelease;
        }
    }
}
