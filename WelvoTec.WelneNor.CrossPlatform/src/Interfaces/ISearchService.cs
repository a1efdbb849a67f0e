/*
 * Search contract for phrase search, travel options between two places, and local lists of recent
 * searches and recently viewed items.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WelvoTec.WelneNor.Data.Models;
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform.Interfaces
{
    public interface ISearchService
    {
        /// <summary>
        /// filter holds nullable search types; the filter and the session token both default to
        /// null.
        /// </summary>
        Task<IList<SearchResult>> SearchAsync(string phrase, IList<SearchType?> filter = null, bool includeRelations = false, Common.Utility.SessionToken sessionToken = null, CancellationToken cancellationToken = default);

        /// <summary>
        /// Each end of the trip is given by id, text and token; timeMode and dateUtc set the time,
        /// and the maximum walking distance is in metres.
        /// </summary>
        Task<TravelOptions> GetTravelOptionsAsync(
            string fromLocationId,
            string fromLocation,
            string fromToken,
            string toLocationId,
            string toLocation,
            string toToken,
            TimeMode timeMode,
            DateTime dateUtc,
            IList<VehicleType> vehicleTypes,
            WalkSpeed walkSpeed,
            int maximumWalkingDistanceM,
            IList<ServiceType> serviceTypes,
            IList<FareType> fareTypes,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// take defaults to five, and types is a params array of result types.
        /// </summary>
        IEnumerable<SearchResult> GetRecentSearches(int take = 5, params SearchResultType[] types);

        void ClearRecentSearches();

        void AddRecentSearch(SearchResult result);

        /// <summary>
        /// take defaults to five here as well.
        /// </summary>
        IEnumerable<RecentViewed> GetRecentViewed(int take = 5);

        void ClearRecentViewed();

        void AddRecentViewed(RecentViewed recentViewed);
    }
}
