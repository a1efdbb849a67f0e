/*
 * Keeps a filtered, searched and optionally grouped copy of a source collection, rebuilt by
 * Refresh after every setter, every specification change and every change to the source
 * collection. Refresh passes each item through IsAllowed, which first raises FilterHandler and
 * then applies the search text. It then replaces View and Groups with new collections and raises
 * PropertyChanged for both. Because the collections are replaced rather than edited, bindings must
 * follow the View and Groups properties. Groups stays empty while no GroupKey is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using WelvoTec.WelneNor.CrossPlatform.Imports.ObservableView.Filtering;
using WelvoTec.WelneNor.CrossPlatform.Imports.ObservableView.Searching;

namespace WelvoTec.WelneNor.CrossPlatform.Imports.ObservableView
{
    /// <summary>
    /// A view over Source: the items the filter handlers allow and the search text matches, flat
    /// in View and, when GroupKey is set, grouped by key in key order in Groups. The view is
    /// rebuilt on every change of Source, its items, GroupKey, SearchText or the specifications.
    /// </summary>
    public class ObservableView<T> : INotifyPropertyChanged
    {
        /// <summary>
        /// Built once per T by reflection from the properties marked Searchable, including an
        /// inherited attribute; each value is read through ToString, and a null value gives null,
        /// which never matches.
        /// </summary>
        private static readonly Func<T, string>[] SearchableProperties = typeof(T).GetProperties()
            .Where(p => p.IsDefined(typeof(SearchableAttribute), true))
            .Select(p => (Func<T, string>)(x => p.GetValue(x)?.ToString()))
            .ToArray();

        /// <summary>
        /// Compiled readers from AddSearchSpecification; while any exist, they replace the
        /// Searchable properties entirely.
        /// </summary>
        private readonly List<Func<T, string>> _searchSpecifications = new List<Func<T, string>>();
        private ObservableCollection<T> _source;
        private Func<T, string> _groupKey;
        private string _searchText;

        public ObservableView() : this(null)
        {
        }

        /// <summary>
        /// A null source gives an empty view.
        /// </summary>
        public ObservableView(IEnumerable<T> source)
        {
            // Goes through the Source setter, so the change handler is attached and View and
            // Groups exist before the constructor returns.
            Source = new ObservableCollection<T>(source ?? Enumerable.Empty<T>());
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event FilterEventHandler<T> FilterHandler;

        public ObservableCollection<T> Source
        {
            get => _source;
            set
            {
                // Detaching stops the old collection from rebuilding this view after it has been
                // replaced.
                if (_source != null)
                {
                    _source.CollectionChanged -= OnSourceCollectionChanged;
                }

                // A null value becomes an empty collection, so Refresh and the handler always have
                // a collection.
                _source = value ?? new ObservableCollection<T>();
                _source.CollectionChanged += OnSourceCollectionChanged;
                Refresh();
            }
        }

        public ObservableCollection<T> View { get; private set; }

        public ObservableCollection<Grouping<string, T>> Groups { get; private set; }

        public Func<T, string> GroupKey
        {
            get => _groupKey;
            set
            {
                // Every assignment rebuilds, even when the key is unchanged.
                _groupKey = value;
                Refresh();
            }
        }

        /// <summary>
        /// Matched case-insensitively anywhere in the specified properties, or in the [Searchable]
        /// ones when none is specified; empty text matches everything.
        /// </summary>
        public string SearchText
        {
            get => _searchText;
            set
            {
                // Every assignment rebuilds, even with the same text.
                _searchText = value;
                Refresh();
            }
        }

        public void AddSearchSpecification(Expression<Func<T, string>> property)
        {
            // The expression is compiled once here, not once per item on each search.
            _searchSpecifications.Add(property.Compile());
            Refresh();
        }

        public void ClearSearchSpecifications()
        {
            _searchSpecifications.Clear();
            Refresh();
        }

        public void Refresh()
        {
            // FilterHandler runs once for every source item on each rebuild.
            var items = _source.Where(IsAllowed).ToList();
            View = new ObservableCollection<T>(items);
            // Keys are sorted ordinally, so "B" comes before "a", and items keep their source
            // order inside each group.
            Groups = new ObservableCollection<Grouping<string, T>>(_groupKey == null
                ? Enumerable.Empty<Grouping<string, T>>()
                : items.GroupBy(_groupKey).OrderBy(g => g.Key, StringComparer.Ordinal).Select(g => new Grouping<string, T>(g.Key, g)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(View)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Groups)));
        }

        private bool IsAllowed(T item)
        {
            var args = new FilterEventArgs<T>(item);
            FilterHandler?.Invoke(this, args);
            // A filter rejection wins over the search, and blank search text passes exactly what
            // the handlers allowed.
            if (!args.IsAllowed || string.IsNullOrWhiteSpace(_searchText))
            {
                return args.IsAllowed;
            }

            var properties = _searchSpecifications.Count > 0 ? _searchSpecifications : (IEnumerable<Func<T, string>>)SearchableProperties;
            // The search text is trimmed, so " oslo " matches "Oslo S". With no specifications and
            // no Searchable properties, non-blank text matches nothing.
            return properties.Any(p => p(item)?.IndexOf(_searchText.Trim(), StringComparison.CurrentCultureIgnoreCase) >= 0);
        }

        /// <summary>
        /// Any add, remove, move or reset in Source causes a full rebuild.
        /// </summary>
        private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Refresh();
    }
}
