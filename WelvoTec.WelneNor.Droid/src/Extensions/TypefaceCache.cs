/*
 * Keeps typefaces by key in one store shared through SharedCache. Each member locks the same
 * dictionary, so threads wait for each other rather than interleave.
 */
using System.Collections.Generic;
using Android.Graphics;

namespace WelvoTec.WelneNor.Droid.Extensions
{
    /// <summary>
    /// Keeps each typeface made for a font, so a font is made once.
    /// </summary>
    public class TypefaceCache : ITypefaceCache
    {
        public static ITypefaceCache SharedCache { get; } = new TypefaceCache();

        /// <summary>
        /// Keys are compared exactly, case included, by the dictionary's default string comparer.
        /// </summary>
        private readonly Dictionary<string, Typeface> _typefaces = new Dictionary<string, Typeface>();

        public void StoreTypeface(string key, Typeface typeface)
        {
            lock (_typefaces)
                _typefaces[key] = typeface;
        }

        public void RemoveTypeface(string key)
        {
            lock (_typefaces)
                _typefaces.Remove(key);
        }

        public Typeface RetrieveTypeface(string key)
        {
            // A key never stored, or since removed, gives null rather than throwing.
            lock (_typefaces)
                return _typefaces.TryGetValue(key, out var typeface) ? typeface : null;
        }
    }
}
