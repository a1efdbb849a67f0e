// Stand-in for the AndroidX (AppCompat, Core) and Google Material libraries: the base classes and views the
// app and the renderers build on.
using System;
using System.Collections.Generic;
using System.Linq;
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
        EventHandler<ItemSelectedEventArgs> _listener;

        public NavigationBarView(Context context) : base(context)
        {
        }

        public IMenu Menu { get; protected set; }

        /// <summary>
        /// As Android's, the bar has one listener: a handler added replaces the one before.
        /// </summary>
        public event EventHandler<ItemSelectedEventArgs> ItemSelected
        {
            add => _listener = value;
            remove => _listener -= value;
        }

        /// <summary>
        /// The app selects the item of that id, as a tap on it does.
        /// </summary>
        public int SelectedItemId
        {
            set => SelectItem(Menu.FindItem(value));
        }

        /// <summary>
        /// The user taps the item: the listener hears of it.
        /// </summary>
        public void SelectItem(IMenuItem item) => _listener?.Invoke(this, new ItemSelectedEventArgs(item));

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
            var menuView = new BottomNavigationMenuView(context);
            AddView(menuView);
            Menu = new ItemsMenu(menuView);
        }

        /// <summary>
        /// Each item added shows as an item view of the menu view, in order.
        /// </summary>
        class ItemsMenu : Java.Lang.Object, IMenu
        {
            readonly BottomNavigationMenuView _menuView;
            readonly List<IMenuItem> _items = new List<IMenuItem>();

            public ItemsMenu(BottomNavigationMenuView menuView) => _menuView = menuView;

            public IMenuItem Add(int groupId, int itemId, int order, string title)
            {
                var item = new MenuItem(itemId);
                _items.Add(item);
                var itemView = new BottomNavigationItemView(_menuView.Context);
                itemView.SetTitle(title);
                _menuView.AddView(itemView);
                return item;
            }

            public IMenuItem FindItem(int id) => _items.FirstOrDefault(item => item.ItemId == id);
        }

        class MenuItem : Java.Lang.Object, IMenuItem
        {
            public MenuItem(int itemId) => ItemId = itemId;

            public int ItemId { get; }
        }
    }

    public class BottomNavigationMenuView : ViewGroup
    {
        public BottomNavigationMenuView(Context context) : base(context)
        {
        }
    }

    /// <summary>
    /// As Material's item layout: the icon container (the active indicator, then the icon) and the labels (small, large).
    /// </summary>
    public class BottomNavigationItemView : FrameLayout
    {
        public BottomNavigationItemView(Context context) : base(context)
        {
            var icon = new FrameLayout(context);
            icon.AddView(new View(context));
            icon.AddView(new AndroidX.AppCompat.Widget.AppCompatImageView(context));
            AddView(icon);
            var labels = new Internal.BaselineLayout(context);
            labels.AddView(new TextView(context));
            labels.AddView(new TextView(context));
            AddView(labels);
        }

        public void SetTitle(string title)
        {
            var labels = (ViewGroup)GetChildAt(1);
            ((TextView)labels.GetChildAt(0)).Text = ((TextView)labels.GetChildAt(1)).Text = title;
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
