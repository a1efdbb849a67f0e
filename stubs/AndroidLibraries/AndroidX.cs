// Stand-in for the AndroidX (AppCompat, Core) and Google Material libraries: the base classes and views the
// app and the renderers build on.
using System;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Android.App.Activity
    {
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class AppCompatImageView : ImageView
    {
        public AppCompatImageView(Context context) : base(context)
        {
        }
    }

    public class AppCompatButton : Button
    {
        public AppCompatButton(Context context) : base(context)
        {
        }

        protected AppCompatButton()
        {
        }
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static ComponentName StartForegroundService(Context context, Intent intent) => context.StartForegroundService(intent);
    }
}

namespace AndroidX.Core.Widget
{
    public class NestedScrollView : FrameLayout
    {
        public NestedScrollView(Context context) : base(context)
        {
        }

        protected NestedScrollView()
        {
        }
    }
}

namespace Google.Android.Material.Navigation
{
    public class NavigationBarView : FrameLayout
    {
        public NavigationBarView(Context context) : base(context)
        {
        }

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public void SelectItem(IMenuItem item) => ItemSelected?.Invoke(this, new ItemSelectedEventArgs(item));

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(IMenuItem item) => Item = item;

            public IMenuItem Item { get; }
        }
    }
}

namespace Google.Android.Material.BottomNavigation
{
    public class BottomNavigationView : Navigation.NavigationBarView
    {
        public BottomNavigationView(Context context) : base(context)
        {
        }
    }

    public class BottomNavigationMenuView : ViewGroup
    {
        public BottomNavigationMenuView(Context context) : base(context)
        {
        }
    }

    public class BottomNavigationItemView : FrameLayout
    {
        public BottomNavigationItemView(Context context) : base(context)
        {
        }
    }
}

namespace Google.Android.Material.Internal
{
    public class BaselineLayout : ViewGroup
    {
        public BaselineLayout(Context context) : base(context)
        {
        }
    }
}
