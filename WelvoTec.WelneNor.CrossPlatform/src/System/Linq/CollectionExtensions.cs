using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps;

namespace System.Linq
{
    public static class CollectionExtensions
    {
        //Remove multiple items (clear collection)
        public static void RemoveAll<T>(this ObservableCollection<T> source) where T : IMapPin
        {
            // Removes from the front one by one, so observers get a Remove notification per item
            // rather than the single Reset that Clear raises.
            while (source.Any())
            {
                source.RemoveAt(0);
            }
        }

        public static void RemoveAll<T>(this ObservableCollection<T> source, Func<T, bool> criteria) where T : class
        {
            // ToList snapshots the matches first, because removing while enumerating the
            // collection itself would throw.
            foreach (var x in source.Where(criteria).ToList())
            {
                source.Remove(x);
            }
        }

        /// <summary>
        /// The position of the first item that matches, or -1 when none does.
        /// </summary>
        public static int IndexOf<T>(this IEnumerable<T> source, Func<T, bool> criteria)
        {
            var index = 0;
            foreach (var item in source)
            {
                if (criteria(item))
                {
                    return index;
                }
                index++;
            }

            return -1;
        }

        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
        { 
            return new ObservableCollection<T>(source); 
        }

        /// <summary>
        /// Determines whether the collection is null or contains no elements.
        /// </summary>
        /// <typeparam name="T">The IEnumerable type.</typeparam>
        /// <param name="source">The enumerable, which may be null or empty.</param>
        /// <returns>
        ///     <c>true</c> if the source sequence is null or empty; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
        {
            // Any stops at the first element, but a lazy sequence still runs that far.
            if (source != null)
            {
                return !source.Any();
            }

            return true;
        }

        public static bool IsNullOrEmpty<T>(this T? item) where T : struct
        {
            return !item.HasValue ||  item == null;
        }

        /// <summary>
        ///     Combines the specified collection using the provided separator.
        /// </summary>
        /// <typeparam name="T">The type of the collection.</typeparam>
        /// <param name="source">The source collection.</param>
        /// <param name="separator">The separator used in the combination.</param>
        /// <returns>Combined collection string representation.</returns>
        public static string Combine<T>(this IEnumerable<T> source, string separator)
        {
            // string.Join formats each element, and null elements become empty strings.
            return string.Join(separator, source);
        }

        /// <summary>
        /// Adds the key value pair to a Dictionary Key, Value if the key does not already exist
        /// </summary>
        /// <typeparam name="T1"></typeparam>
        /// <typeparam name="T2"></typeparam>
        /// <param name="self"></param>
        /// <param name="item"></param>
        /// <returns>An indicator to show whether the item was added.</returns>
        public static bool AddSafe<T1, T2>(this Dictionary<T1, T2> self, KeyValuePair<T1, T2> item)
        {
            // An existing key keeps its value and false is returned; a null key throws from
            // ContainsKey.
            if (!self.ContainsKey(item.Key))
            {
                self.Add(item.Key, item.Value);
                return true;
            }
            return false;
        }
    }
}
