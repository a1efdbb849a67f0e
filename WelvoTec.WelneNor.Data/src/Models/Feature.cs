namespace WelvoTec.WelneNor.Data.Models
{
    /// <summary>
    /// A feature whose first use is recorded (FeatureUsed), keyed by its value.
    /// </summary>
    public enum Feature
    {
        Covid19,
        RealTime,
        Favourites,
        VehicleTracking,
        PushNotifications,
        RouteTimetables,
        StopTimetables,
        StopAlarm,
        TripAnnouncer,
        FavouriteStop,
        Preferences,
        RealTimeMap,
        TimetablesAndTrips
    }
}
