/*
 * Supplies the base URL for the Caldarel API from an Endpoint record kept in the repository,
 * seeding or rewriting that record with a built-in default when needed. Each read of CaldarelUrl
 * queries the repository. The first read on an empty store inserts the default, so later reads
 * return the persisted value.
 */
using System.Linq;

using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.Data;
using WelvoTec.WelneNor.Data.Models;

namespace WelvoTec.WelneNor.CrossPlatform
{
    public class EndpointFactory : IEndpointFactory
    {

        private readonly Repository _repository;
        public EndpointFactory(Repository repository)
            => _repository = repository;

        private string GetDefaultCaldarelUrl()
            => "https://api.transit.example/";

        /// <summary>
        /// Only the first Endpoint row is consulted. A stored URL ending in "v1.1/" is replaced by
        /// the default and saved, so the rewrite happens once and later reads take the plain
        /// branch.
        /// </summary>
        public string CaldarelUrl
        {
            get
            {
                var endpoint = _repository.Query<Endpoint>().FirstOrDefault();
                if (endpoint == null)
                {
                    //fallback
                    var caldarelUrl = GetDefaultCaldarelUrl();
                    using (var transaction = _repository.Transaction())
                    {
                        _repository.Insert(new Endpoint
                        {
                            CaldarelUrl = caldarelUrl
                        });
                        transaction.Commit();
                    }
                    return caldarelUrl;
                }
                else
                {
                    //correct incorrect endpoints - v1.1
                    if (endpoint.CaldarelUrl.EndsWith("v1.1/"))
                    {
                        var caldarelUrl = GetDefaultCaldarelUrl();
                        using (var transaction = _repository.Transaction())
                        {
                            endpoint.CaldarelUrl = caldarelUrl;
                            _repository.Update(endpoint);
                            transaction.Commit();
                        }
                        return caldarelUrl;
                    }
                    else
                    {
                        return endpoint.CaldarelUrl;
                    }
                }
            }
        }
    }
}
