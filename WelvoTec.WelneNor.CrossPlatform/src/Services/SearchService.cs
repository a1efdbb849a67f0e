/*
 * Wraps the transit API's search and journey-plan calls and keeps two recently-used lists in the
 * local Repository. Each API call takes the client from ServiceBase at call time and returns only
 * the response body. Session tokens travel as headers built by Headers, which drops empty values.
 * The recent lists are stored in insertion order and read back reversed, newest first. Adding an
 * entry deletes any earlier copy inside the same transaction, which moves that entry to the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WelvoTec.WelneNor.Common.Utility;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.Data;
using WelvoTec.WelneNor.Data.Models;
using WelvoTec.CALDAREL.API.Client;
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform.Services
{
    /// <summary>
    /// Searches and journey plans from the API; recent searches and recently viewed journeys and
    /// trips are kept in the local store, newest last.
    /// </summary>
    public class SearchService : ServiceBase, ISearchService
    {
        /// <summary>
        /// Header that carries the search session's token to the API.
        /// </summary>
        internal const string SessionTokenHeader = "SessionToken";

        /// <summary>
        /// Local store shared by the recent-search and recent-viewed lists; every write here runs
        /// in its own transaction.
        /// </summary>
        readonly Repository _repository;

        public SearchService(ICaldarelApiFactory caldarelApiFactory, Repository repository) : base(caldarelApiFactory)
        {
            _repository = repository;
        }

        public async Task<IList<SearchResult>> SearchAsync(string phrase, IList<SearchType?> filter = null, bool includeRelations = false, SessionToken sessionToken = null, CancellationToken cancellationToken = default)
        {
            // With no token, no header dictionary is sent, and sessionToken.Use() is only called
            // when a token is given.
            var headers = sessionToken == null ? null : Headers((SessionTokenHeader, sessionToken.Use()));
            return (await CaldarelApi.Search.GetWithHttpMessagesAsync(phrase, filter, includeRelations, headers, cancellationToken)).Body;
        }

        /// <summary>
        /// The plan goes by the two location ids; the session tokens of the searches they came from
        /// go along as headers.
        /// </summary>
        public async Task<TravelOptions> GetTravelOptionsAsync(string fromLocationId, string fromLocation, string fromToken, string toLocationId, string toLocation, string toToken,
            TimeMode timeMode, DateTime dateUtc, IList<VehicleType> vehicleTypes, WalkSpeed walkSpeed, int maximumWalkingDistanceM, IList<ServiceType> serviceTypes,
            IList<FareType> fareTypes, CancellationToken cancellationToken = default)
        {
            // The header names become SessionTokenFrom and SessionTokenTo. A null or empty token
            // leaves its header out, and with neither token the dictionary is empty, not null.
            var headers = Headers((SessionTokenHeader + "From", fromToken), (SessionTokenHeader + "To", toToken));
            // Each filter list is converted to a list of nullable values for the client, and a
            // null list stays null.
            return (await CaldarelApi.Plan.PlanMethodWithHttpMessagesAsync(fromLocationId, toLocationId, timeMode, dateUtc, walkSpeed, maximumWalkingDistanceM,
                serviceTypes?.Cast<ServiceType?>().ToList(), fareTypes?.Cast<FareType?>().ToList(), vehicleTypes?.Cast<VehicleType?>().ToList(), headers, cancellationToken)).Body;
        }

        /// <summary>
        /// Filters by type, where a null or empty types array means all types. It then reverses the
        /// stored order and keeps at most take entries. For example, A, B and C stored in that
        /// order with take 2 give C, B.
        /// </summary>
        public IEnumerable<SearchResult> GetRecentSearches(int take = 5, params SearchResultType[] types)
        {
            return _repository.All<RecentSearch>()
                              .Where(r => types == null || types.Length == 0 || types.Contains(r.Type))
                              .Reverse()
                              .Take(take)
                              .Select(r => new SearchResult { Id = r.Id, Type = r.Type, VehicleType = r.VehicleType, Title = r.Title, Description = r.Description })
                              .ToList();
        }

        public void ClearRecentSearches()
        {
            using (var transaction = _repository.Transaction())
            {
                _repository.DeleteAll<RecentSearch>();
                transaction.Commit();
            }
        }

        /// <summary>
        /// A result searched again moves to the newest place.
        /// </summary>
        public void AddRecentSearch(SearchResult result)
        {
            // Deleting by id before inserting moves a repeated result to the end of the store,
            // which GetRecentSearches reads as newest. For example, stored A, B, C plus B again
            // gives A, C, B.
            using (var transaction = _repository.Transaction())
            {
                _repository.Delete<RecentSearch>(result.Id);
                _repository.Insert(new RecentSearch { Id = result.Id, Type = result.Type, VehicleType = result.VehicleType, Title = result.Title, Description = result.Description });
                transaction.Commit();
            }
        }

        /// <summary>
        /// Expired entries are left out.
        /// </summary>
        public IEnumerable<RecentViewed> GetRecentViewed(int take = 5)
        {
            // An entry with no ExpiresAt is always kept. One whose time has passed is skipped here
            // but stays in the store.
            return _repository.All<RecentViewed>()
                              .Where(r => r.ExpiresAt == null || r.ExpiresAt > DateTimeOffset.UtcNow)
                              .Reverse()
                              .Take(take)
                              .ToList();
        }

        public void ClearRecentViewed()
        {
            using (var transaction = _repository.Transaction())
            {
                _repository.DeleteAll<RecentViewed>();
                transaction.Commit();
            }
        }

        /// <summary>
        /// The same journey or trip viewed again moves to the newest place.
        /// </summary>
        public void AddRecentViewed(RecentViewed recentViewed)
        {
            using (var transaction = _repository.Transaction())
            {
                // An entry counts as the same when Type, PrimaryId and SecondaryId all match, and
                // every match is removed. ToList gathers the matches before any delete, so the
                // query is not enumerated while the store changes.
                foreach (var same in _repository.All<RecentViewed>().Where(r => r.Type == recentViewed.Type && r.PrimaryId == recentViewed.PrimaryId && r.SecondaryId == recentViewed.SecondaryId).ToList())
                {
                    _repository.Delete(same);
                }
                _repository.Insert(recentViewed);
                transaction.Commit();
            }
        }

        /// <summary>
        /// Gives each name a one-element value list, as the client expects, and skips null or empty
        /// values. Two entries with the same name would make ToDictionary throw.
        /// </summary>
        static Dictionary<string, List<string>> Headers(params (string Name, string Value)[] headers)
        {
            return headers.Where(h => !string.IsNullOrEmpty(h.Value)).ToDictionary(h => h.Name, h => new List<string> { h.Value });
        }
    }
}
