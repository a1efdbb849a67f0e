/*
 * Search list entry kinds: history, favourites split by kind, or a query result.
 */
namespace WelvoTec.WelneNor.CrossPlatform.ViewModels
{
    public enum SearchItemType
    {
        LastJourney,
        RecentSearch,
        FavouriteDestination,
        FavouriteStop,
        FavouriteService,
        QueryResult
    }
}
