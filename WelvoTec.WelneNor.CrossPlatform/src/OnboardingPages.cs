/*
 * Defines nine fixed onboarding screens as shared static instances, numbered by Order from 1 to 9.
 * A method returns them together in that order. Five of them (real-time, route timetable, stop
 * timetable, stop alarm and trip announcer) are marked UpgradeOnly, and none is BetaOnly.
 * HasBeenDisplayedBefore is left null on each one.
 */
using WelvoTec.WelneNor.Data.Models;

namespace WelvoTec.WelneNor.CrossPlatform
{
    public static class OnboardingPages
    {
        /// <summary>
        /// Builds a new array on every call, but its elements are the shared static objects.
        /// Setting a property such as HasBeenDisplayedBefore on one of them changes it for every
        /// caller and for the static field.
        /// </summary>
        public static OnboardingData[] GetAllOnboardingData()
        {
            // Listed in ascending Order, so the array index is always Order minus one.
            return new OnboardingData[] { Covid19Onboarding, RealTime, Favourites, VehicleTracking, PushNotifications, RouteTimetable, StopTimetable, StopAlarm, TripAnnouncer };
        }

        /// <summary>
        /// Order 1 selects background "ob_bg1".
        /// </summary>
        public static readonly OnboardingData Covid19Onboarding = new OnboardingData()
        {
            Order = 1,
            Feature = Feature.Covid19,
            Title = "Stay healthy",
            Description = "Support everyone's health and safety when travelling on public transport.",
            HeroImage = "ob_covid19_hero",
            IconImage = "ob_covid19_icon",
            UpgradeOnly = false,
            BetaOnly = false
        };

        /// <summary>
        /// UpgradeOnly is true here, unlike the screen before it.
        /// </summary>
        public static readonly OnboardingData RealTime = new OnboardingData()
        {
            Order = 2,
            Feature = Feature.RealTime,
            Title = "Real-time",
            Description = "See when your bus, train, ferry or tram will depart in real-time.",
            HeroImage = "ob_realtime_hero",
            IconImage = "ob_realtime_icon",
            UpgradeOnly = true,
            BetaOnly = false
        };

        public static readonly OnboardingData Favourites = new OnboardingData()
        {
            Order = 3,
            Feature = Feature.Favourites,
            Title = "Favourites",
            Description = "Add your favourite stops, services and destinations for quick access to frequently used information.",
            HeroImage = "ob_favourites_hero",
            IconImage = "ob_favourites_icon",
            UpgradeOnly = false,
            BetaOnly = false
        };

        /// <summary>
        /// Order 4 selects "ob_bg4", the last background before the cycle repeats.
        /// </summary>
        public static readonly OnboardingData VehicleTracking = new OnboardingData()
        {
            Order = 4,
            Feature = Feature.VehicleTracking,
            Title = "Vehicle tracking",
            Description = "See where your favourite service is on the map.",
            HeroImage = "ob_tracking_hero",
            IconImage = "ob_tracking_icon",
            UpgradeOnly = false,
            BetaOnly = false
        };

        /// <summary>
        /// Order 5 wraps back to background "ob_bg1".
        /// </summary>
        public static readonly OnboardingData PushNotifications = new OnboardingData()
        {
            Order = 5,
            Feature = Feature.PushNotifications,
            Title = "Push notifications",
            Description = "Push notifications keep you in the loop about your stops and services.",
            HeroImage = "ob_push_hero",
            IconImage = "ob_push_icon",
            UpgradeOnly = false,
            BetaOnly = false
        };

        /// <summary>
        /// From this screen through TripAnnouncer, every entry is UpgradeOnly.
        /// </summary>
        public static readonly OnboardingData RouteTimetable = new OnboardingData()
        {
            Order = 6,
            Feature = Feature.RouteTimetables,
            Title = "Route timetable",
            Description = "Timetables for all Welvotec services in Queensland.",
            HeroImage = "ob_routetimetable_hero",
            IconImage = "ob_routetimetable_icon",
            UpgradeOnly = true,
            BetaOnly = false
        };

        public static readonly OnboardingData StopTimetable = new OnboardingData()
        {
            Order = 7,
            Feature = Feature.StopTimetables,
            Title = "Stop timetable",
            Description = "Timetables for all Welvotec stops in Queensland.",
            HeroImage = "ob_stoptimetable_hero",
            IconImage = "ob_stoptimetable_icon",
            UpgradeOnly = true,
            BetaOnly = false
        };

        public static readonly OnboardingData StopAlarm = new OnboardingData()
        {
            Order = 8,
            Feature = Feature.StopAlarm,
            Title = "Stop alarm",
            Description = "Set an audio or visual stop alert for your destination stop.",
            HeroImage = "ob_stopalarm_hero",
            IconImage = "ob_stopalarm_icon",
            UpgradeOnly = true,
            BetaOnly = false
        };

        /// <summary>
        /// Order 9 gives 9 % 4 = 1, so it uses background "ob_bg1".
        /// </summary>
        public static readonly OnboardingData TripAnnouncer = new OnboardingData()
        {
            Order = 9,
            Feature = Feature.TripAnnouncer,
            Title = "Trip announcer",
            Description = "Track your journey in real-time and hear announcements.",
            HeroImage = "ob_tripannouncer_hero",
            IconImage = "ob_tripannouncer_icon",
            UpgradeOnly = true,
            BetaOnly = false
        };
    }
}
