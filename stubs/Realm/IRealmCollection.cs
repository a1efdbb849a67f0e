// Stands in for Realm's IRealmCollection<T> and AsRealmCollection (Realm .NET): a live view of a query.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Realms
{
    /// <summary>
    /// Unlike Realm's IRealmCollection, this stub raises no change notifications; each read runs
    /// the query again.
    /// </summary>
    public interface IRealmCollection<out T> : IReadOnlyList<T>
    {
    }

    public static class CollectionExtensions
    {
        public static IRealmCollection<T> AsRealmCollection<T>(this IQueryable<T> query) => new RealmCollection<T>(query);

        private class RealmCollection<T> : IRealmCollection<T>
        {
            private readonly IQueryable<T> _query;

            public RealmCollection(IQueryable<T> query) => _query = query;

            public T this[int index] => _query.ElementAt(index);

            public int Count => _query.Count();

            public IEnumerator<T> GetEnumerator() => _query.ToList().GetEnumerator();

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }
}
