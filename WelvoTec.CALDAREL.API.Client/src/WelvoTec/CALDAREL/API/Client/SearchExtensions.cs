/*
 * Wraps the search call so callers receive the result list directly, sending no custom headers and
 * disposing the HTTP response after reading Body.
 */
namespace WelvoTec.CALDAREL.API.Client
{
    using Models;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Extension methods for Search.
    /// </summary>
    public static class SearchExtensions
    {
        /// <summary>
        /// includeRelationships defaults to false, not null, so omitting it still sends an explicit
        /// value; filter defaults to null.
        /// </summary>
        public static async Task<IList<SearchResult>> GetAsync(this ISearch operations, string phrase, IList<SearchType?> filter = default, bool? includeRelationships = false, CancellationToken cancellationToken = default(CancellationToken))
        {
            using (var _result = await operations.GetWithHttpMessagesAsync(phrase, filter, includeRelationships, null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }
    }
}
