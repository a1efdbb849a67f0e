namespace WelvoTec.WelneNor.Data.Models
{
    /// <summary>
    /// The kind of a favourite or search item. Stored, and cast to long as a placeholder's key.
    /// </summary>
    public enum FavouriteType
    {
        Unknown,
        Stop,
        Train = Stop,
        StopId,
        NicknameStop,
        NonOPALStop,
        WelvoTecStop,
        LocationStop,
        TrainStop,
        Station,
        StationStopId,
        Service,
        Services = Service,
        Route = Service,
        Tram,
        AdHoc,
        Home,
        Work,
        School,
        Home_Unknown,
        Work_Unknown,
        School_Unknown,
        Friend,
        Music,
        Sport,
        Shop,
        Other,
        Custom,
        Destination,
        Last,
        Location,
        CurrentLocationAddress,
        Pinned,
        PinnedDropPoint,
        Favourite,
        RecentSearch
    }
}
