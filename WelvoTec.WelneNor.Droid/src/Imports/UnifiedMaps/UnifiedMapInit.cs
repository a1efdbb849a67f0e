using Android.Content;
using Android.OS;

namespace WelvoTec.WelneNor.Droid.Imports.UnifiedMaps
{
    /// <summary>
    /// Android start of the maps: keeps the context the map views are created in.
    /// </summary>
    public static class UnifiedMapInit
    {
        public static Context Context { get; private set; }

        public static bool IsInitialized => Context != null;

        public static void Init(Context context, Bundle bundle)
        {
            Context = context;
        }
    }
}
