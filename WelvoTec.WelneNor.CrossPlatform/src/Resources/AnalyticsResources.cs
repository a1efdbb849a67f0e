/*
 * Defines the analytics categories passed to RecordEvent and the action strings used with them.
 * Each category class exposes its event name through its Name property. Its action strings are
 * internal constants read through the class name, not through the IAnalyticsCategory fields.
 * AnalyticsResources holds one shared instance per category, and since Name is a fixed literal,
 * the event name depends only on which instance is passed. For example, RecordEvent(PlanCategory,
 * PlanAnalyticsCategory.JourneyPlanner_Results, label) yields the event "Plan" with the property
 * key "Plan Results".
 */
using WelvoTec.WelneNor.CrossPlatform.Resources;

namespace WelvoTec.WelneNor.CrossPlatform.Resources
{
    /// <summary>
    /// Holds seventeen fields, one for each category class below. Each instance is created when
    /// this class is first initialised.
    /// </summary>
    public static class AnalyticsResources
    {
        public static IAnalyticsCategory OnboardingCategory = new OnboardingAnalyticsCategory();

        public static IAnalyticsCategory HomeCategory = new HomeAnalyticsCategory();

        public static IAnalyticsCategory PlanCategory = new PlanAnalyticsCategory();

        public static IAnalyticsCategory FavouritesCategory = new FavouritesAnalyticsCategory();

        public static IAnalyticsCategory TimetableCategory = new TimetableAnalyticsCategory();

        public static IAnalyticsCategory MoreCategory = new MoreAnalyticsCategory();

        public static IAnalyticsCategory CommonCategory = new CommonAnalyticsCategory();

        public static IAnalyticsCategory TripAnnouncerCategory = new TripAnnouncerAnalyticsCategory();

        public static IAnalyticsCategory StopAlarmCategory = new StopAlarmAnalyticsCategory();

        public static IAnalyticsCategory ServiceNoticesCategory = new ServiceNoticesAnalyticsCategory();

        public static IAnalyticsCategory SiteAlertsCategory = new SiteAlertsAnalyticsCategory();

        public static IAnalyticsCategory MarketResearchCategory = new MarketResearchAnalyticsCategory();

        public static IAnalyticsCategory PushNotificationsCategory = new PushNotificationsAnalyticsCategory();

        public static IAnalyticsCategory RegistrationErrorsCategory = new RegistrationErrorsAnalyticsCategory();

        public static IAnalyticsCategory CaldarelDataErrorsCategory = new CaldarelDataErrorsAnalyticsCategory();

        public static IAnalyticsCategory NearbyStopErrorsCategory = new NearbyStopErrorsAnalyticsCategory();

        public static IAnalyticsCategory ColourModeCategory = new ColourModeAnalyticsCategory();
    }

    /// <summary>
    /// The action strings are internal, so only code in this assembly can use them. Name reaches
    /// App Center as the event name.
    /// </summary>
    public class OnboardingAnalyticsCategory : IAnalyticsCategory
    {
        public string Name => "Onboarding";

        internal const string Registration = "Registration";
       
        internal const string MustUpgrade = "Must Upgrade";
        
        internal const string AgreeToConditions = "Agree To Conditions";
        
        /// <summary>
        /// The constant names carry an Onboarding_ prefix but the values do not, so the property
        /// key is just "Completed" or "Skipped".
        /// </summary>
        internal const string Onboarding_Complete = "Completed";

        internal const string Onboarding_Skipped = "Skipped";

        internal const string EndOfLife = "EndOfLife";
    }

    /// <summary>
    /// Its Plan value equals PlanAnalyticsCategory's Name, but here it is a property key under the
    /// "Home" event, not an event name.
    /// </summary>
    public class HomeAnalyticsCategory : IAnalyticsCategory
    {
        public string Name => "Home";
       
        internal const string Plan = "Plan";

        internal const string Favourites = "Favourites";

        internal const string Timetable = "Timetable";
    }

    public class PlanAnalyticsCategory : IAnalyticsCategory
    {
        public string Name => "Plan";

        internal const string Tab_Title = "Plan Tab";

        internal const string JourneyPlanner_Options = "Plan Options";

        internal const string JourneyPlanner_Results = "Plan Results";

        internal const string JourneyPlanner_ResultsClear = "Plan Results Clear";

        internal const string JourneyPlanner_Itinerary = "Plan Itinerary";
    }

    /// <summary>
    /// Actions come in add and remove pairs for stops, services, and the home, work, school and
    /// other places.
    /// </summary>
    public class FavouritesAnalyticsCategory : IAnalyticsCategory
    {
        public string Name => "Favourites";

        internal const string Tab_Title = "Favourites Tab";

        internal const string Add_Favourite_Stop = "Add favourite Stop";

        internal const string Remove_Favourite_Stop = "Remove favourite Stop";

        internal const string Add_Favourite_Service = "Add favourite Service";

        internal const string Remove_Favourite_Service = "Remove favourite Service";

        internal const string Add_Favourite_Home = "Add favourite Home";

        internal const string Remove_Favourite_Home = "Remove favourite Home";

        internal const string Add_Favourite_Work = "Add favourite Work";

        internal const string Remove_Favourite_Work = "Remove favourite Work";

        internal const string Add_Favourite_School = "Add favourite School";

        internal const string Remove_Favourite_School = "Remove favourite School";

        internal const string Add_Favourite_Other = "Add favourite Other";

        internal const string Remove_Favourite_Other = "Remove favourite Other";

    }

    public class TimetableAnalyticsCategory : IAnalyticsCategory
    {
        public string Name => "Timetable";

        internal const string Tab_Title = "Timetable Tab";

        internal const string Action_RouteSelected = "Route Selected";

        internal const string Action_StopSelected = "Stop Selected";

        internal const string Action_StationSelected = "Station Selected";
    }

    /// <summary>
    /// The values mix spacing and case, such as "go card" against "Terms &amp; Conditions". App
    /// Center receives them exactly as written, so editing one changes the key that is sent.
    /// </summary>
    public class MoreAnalyticsCategory : IAnalyticsCategory
    {
        public string Name => "More";

        internal const string Tab_Title = "More Tab";

        internal const string Preferences = "Preferences";

        internal const string PrintableTimetables = "Printable Timetables";

        internal const string HomeSelection = "Home Page Selection";

        internal const string GoCard = "go card";

        internal const string Feedback = "Feedback";

        internal const string Highlights = "Highlights";

        internal const string ActiveAlerts = "Active Alerts";

        internal const string TermsConditions = "Terms & Conditions";

        internal const string AcknowledgementsLicenses = "Acknowledgements & Licenses";
    }

    public class CommonAnalyticsCategory : IAnalyticsCategory
    {
        public string Name => "Common";

        internal const string Disruptions = "Disruptions";

        internal const string Trip = "Trip";

        internal const string Search = "Search";
    }

    /// <summary>
    /// Shares the Started, Paused and Resumed values with StopAlarmAnalyticsCategory. Events from
    /// the two stay apart only through the category Name.
    /// </summary>
    public class TripAnnouncerAnalyticsCategory : IAnalyticsCategory
    {
        public string Name => "Trip Announcer";

        internal const string Action_Started = "Started";

        internal const string Action_Paused = "Paused";

        internal const string Action_Resumed = "Resumed";

        internal const string Action_Stopped = "Stopped";
    }

    /// <summary>
    /// Adds Cancelled and Triggered to the shared start, pause and resume values.
    /// </summary>
    public class StopAlarmAnalyticsCategory : IAnalyticsCategory
    {
        public string Name => "Stop Alarm";
        
        internal const string Action_Started = "Started";

        internal const string Action_Paused = "Paused";

        internal const string Action_Resumed = "Resumed";

        internal const string Action_Cancelled = "Cancelled";

        internal const string Action_Triggered = "Triggered";
    }

    /// <summary>
    /// "Opened From Push" also appears in MarketResearchAnalyticsCategory, and the two differ only
    /// by event name.
    /// </summary>
    public class ServiceNoticesAnalyticsCategory : IAnalyticsCategory
    {
        public string Name => "Service Notices";

        internal const string Action_ListOpened = "Opened New Notices List";

        internal const string Action_Opened = "Opened From List";

        internal const string Action_OpenedFromPush = "Opened From Push";
    }

    public class SiteAlertsAnalyticsCategory : IAnalyticsCategory
    {
        public string Name => "Site Alerts";

        internal const string Action_Opened = "Opened";

        internal const string Action_Dismissed = "Dismissed";
    }

    public class MarketResearchAnalyticsCategory : IAnalyticsCategory
    {
        public string Name => "Market Research";

        internal const string Action_OpenedFromPush = "Opened From Push";
    }
    public class PushNotificationsAnalyticsCategory : IAnalyticsCategory
    {
        public string Name => "Push Notifications";

        internal const string Action_Received = "Received";
    }

    /// <summary>
    /// This category and the next two define no action constants, so callers pass their own action
    /// text. That text must still be non-empty for RecordEvent.
    /// </summary>
    public class RegistrationErrorsAnalyticsCategory : IAnalyticsCategory
    {
        public string Name => "Failed Registration";
    }

    public class CaldarelDataErrorsAnalyticsCategory : IAnalyticsCategory
    {
        public string Name => "Bad CALDAREL Data";
    }

    public class NearbyStopErrorsAnalyticsCategory : IAnalyticsCategory
    {
        public string Name => "Nearby Stops Error";
    }

    /// <summary>
    /// Nothing here ties these strings to the numeric theme values in GlobalSettings.
    /// </summary>
    public class ColourModeAnalyticsCategory : IAnalyticsCategory
    {
        public string Name => "Colour Mode";

        internal const string Light = "Light";

        internal const string Dark = "Dark";
    }
}
