/*
 * An ObservableCollection that carries a Key, for grouped lists; the constructor fills Items
 * directly, so the initial items raise no CollectionChanged events.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace WelvoTec.WelneNor.CrossPlatform
{
    public class Grouping<K, T> : ObservableCollection<T>
    {
        public K Key { get; private set; }

        public Grouping()
        {
        }

        public Grouping(K key, IEnumerable<T> items)
        {
            Key = key;
            foreach (var item in items)
            {
                Items.Add(item);
            }
        }
    }
}
