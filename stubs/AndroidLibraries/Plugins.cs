// Stand-in for the Android plugins Plugin.CurrentActivity (the activity in front, as the app's lifecycle
// callbacks set it) and SegmentedControl.FormsPlugin (its renderer's Init).
using Android.App;
using Android.Content;

namespace Plugin.CurrentActivity
{
    public class CrossCurrentActivity
    {
        public static CrossCurrentActivity Current { get; } = new CrossCurrentActivity();

        public Activity Activity { get; set; }

        public Context AppContext => Application.Context;
    }
}

namespace SegmentedControl.FormsPlugin.Android
{
    public static class SegmentedControlRenderer
    {
        public static void Init()
        {
        }
    }
}
