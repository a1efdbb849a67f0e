/*
 * Holds app-wide constants: map draw order, timing thresholds, the default map position, web
 * addresses and theme numbers. Because they are const, most values are copied into calling code at
 * build time, so a change takes effect only after dependent code is rebuilt. The two map
 * properties instead build a new object on each read.
 */
using Xamarin.Forms;
using WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps;

namespace WelvoTec.WelneNor.CrossPlatform.Resources
{
    public static class GlobalSettings
    {
        public const string EffectResolutionGroupName = "WelvoTec.WelneNor";

        // Map
        public const int Vehicle_ZIndex = 99; // Higher zIndex (draw order) so put it on top of any other transit objects (stops / trip markers)
        public const int StartEndFlag_ZIndex = 10;
        public const int Stop_ZIndex = 3;
        /// <summary>
        /// Set one below the stop so the ring draws beneath it. The full order from bottom to top
        /// is ring 2, stop 3, flags 10, vehicle 99, and user location at int.MaxValue.
        /// </summary>
        public const int StopRing_ZIndex = Stop_ZIndex - 1;
        public const int UserLocation_ZIndex = int.MaxValue;

        // Shared
        public const string RealTime_Vehicle_Tag = "RealTime_Vehicle";

        public const string GoogleAnalyticsTrackingId = "YOUR_GOOGLE_ANALYTICS_TRACKING_ID";

        public const int StopAlert_GPS_Frequency_ThresholdSeconds = 120;

        // Push registration
        public const int General_PushRegistrationTimeoutSeconds = 30;

        public const double Default_Coordinates_Lat = -27.4668;

        public const double Default_Coordinates_Lng = 153.0259;

        /// <summary>
        /// Builds a new Position from the two constants above on every read.
        /// </summary>
        public static Position Default_CenterCoordinates => new Position(Default_Coordinates_Lat, Default_Coordinates_Lng);

        public const double Default_Degrees = .003;

        /// <summary>
        /// The 0.006 values are literals, not derived from Default_Degrees, so changing
        /// Default_Degrees leaves this region as it is.
        /// </summary>
        public static MapRegion Default_MapRegion => new MapRegion(Default_CenterCoordinates, 0.006, 0.006);

        public const int TermsAndConditions_Version = 1;

        // Stop alert
        public const int StopAlert_ThresholdMinutes = 45;
        public const int StopAlarm_MetersFromStopToFire = 400;

        // Trip announcer location broker
        public const int LocationBroker_Interval_Seconds = 5;

        public const int Geolocation_CacheThresholdSeconds = 60;

        public const int Geolocation_TimeoutSeconds = 10; 

        // URLs
        public const string Url_CaldarelApi = "https://caldarel.api.transit.example/";
        public const string Url_CaldarelApi_Beta = "https://api.beta.transit.example/";

        public const string Url_JourneyPlanner_HomePage = "https://jp.transit.example/";
        public const string Url_JourneyPlanner_HomePage_App = "https://app.jp.transit.example/";
        public const string Url_WelvoTecHomePage ="https://transit.example/";

        public const string Url_WelvoTecHomePageWhiteLabel = "https://app.transit.example/";

        public const string Url_AboutWelneNorPage ="https://transit.example/plan-your-journey/welnenor";

        public const string Url_CmsWhitelabelPrefix = "https://app-";
        public const string Url_CmsNoWhitelabelPrefix = "https://";
        /// <summary>
        /// A composite format string in which {0}, {1} and {2} each appear twice, matching the
        /// deviceType, appVersion and osVersion query keys, so string.Format needs three arguments.
        /// </summary>
        public const string Url_Help_Feedback = Url_WelvoTecHomePage + "contact-us/feedback?type=welnenor-app&whitelabel=true&deviceType={0}&appVersion={1}&osVersion={2}&utm_source=welnenor-app&utm_medium={0}&utm_term={2}&utm_content={1}&utm_campaign=feedback-form";
        public const string Url_GoCardHomePage = "https://mobile.gocard.transit.example/";
        /// <summary>
        /// Built at compile time by appending to other constants, so changing a base address moves
        /// every address derived from it.
        /// </summary>
        public const string Url_Help_NearbyStopAlerts = Url_AboutWelneNorPage + "#stop-reminder";
        public const string Url_ConditionsOfUse = Url_AboutWelneNorPage + "/conditions-of-use";
        public const string Url_ConditionsOfUse_WhiteLabel = Url_WelvoTecHomePageWhiteLabel + "plan-your-journey/welnenor/conditions-of-use";
        public const string Url_WelvoTec_FaresAndZones = Url_WelvoTecHomePage + "tickets-and-fares/fares-and-zones/current-fares";

        // Constants
        public const int OsTheme = 0;
        /// <summary>
        /// Theme choices are numbered 0 for OsTheme, 1 for light and 2 for dark.
        /// </summary>
        public const int LightTheme = 1;
        public const int DarkTheme = 2;
    }
}
