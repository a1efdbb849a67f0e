using Android.Graphics;

namespace WelvoTec.WelneNor.Droid.Extensions
{
    /// <summary>
    /// Stores typefaces by key so they can be retrieved again later.
    /// </summary>
    public interface ITypefaceCache
    {
        void StoreTypeface(string key, Typeface typeface);
        void RemoveTypeface(string key);

        Typeface RetrieveTypeface(string key);
    }
}
