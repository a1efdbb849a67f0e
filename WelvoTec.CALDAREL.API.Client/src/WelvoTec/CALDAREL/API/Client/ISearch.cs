/*
 * Declares the search call. A phrase, an optional SearchType filter and a relationship flag go in,
 * and an HttpOperationResponse holding the SearchResult list comes back.
 */
namespace WelvoTec.CALDAREL.API.Client
{
    using Microsoft.Rest;
    using Models;
    using System.Collections;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    public interface ISearch
    {
        Task<HttpOperationResponse<IList<SearchResult>>> GetWithHttpMessagesAsync(string phrase, IList<SearchType?> filter = default, bool? includeRelationships = false, Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
    }
}
