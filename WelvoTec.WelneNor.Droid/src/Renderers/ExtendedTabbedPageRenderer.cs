/*
 * Renders ExtendedTabbedPage on Android, painting each bottom tab in the page's own colours and
 * repainting tabs as the user switches between them. OnElementChanged pulls the
 * BottomNavigationView and its menu view out of the base renderer's view tree. It caches three
 * colours, paints the default tab as selected and the others as unselected, and subscribes to item
 * selection. The selection handler repaints the old and new tabs, then passes the item on to the
 * base renderer. lastItemId links the two by holding the index of the tab that is highlighted now.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using Google.Android.Material.BottomNavigation;
using Google.Android.Material.Internal;
using Google.Android.Material.Navigation;
using WelvoTec.WelneNor.CrossPlatform.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;

[assembly: ExportRenderer(typeof(ExtendedTabbedPage), typeof(WelvoTec.WelneNor.Droid.Renderers.ExtendedTabbedPageRenderer))]
namespace WelvoTec.WelneNor.Droid.Renderers
{
    public class ExtendedTabbedPageRenderer : TabbedPageRenderer
    {
        #region Private Data Members
        ExtendedTabbedPage extendedTabbedPage;
        BottomNavigationView bottomNavigationView;
        BottomNavigationMenuView bottomNavigationMenuView;
        Android.Graphics.Color normalTextColour;
        Android.Graphics.Color normalTabColour;
        Android.Graphics.Color selectedTabColour;

        // -1 means no tab is selected yet
        int lastItemId = -1;
        #endregion

        #region Constructors
        public ExtendedTabbedPageRenderer(Context context)
            : base (context)
        {
        }
        #endregion

        #region Protected Methods
        protected override void OnElementChanged(ElementChangedEventArgs<TabbedPage> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                extendedTabbedPage = e.NewElement as ExtendedTabbedPage;

                // This depends on the base renderer's layout: its first child is a RelativeLayout
                // whose second child is the bottom bar, and the bar's first child is the menu view
                // that holds one item view per tab.
                bottomNavigationView = (GetChildAt(0) as Android.Widget.RelativeLayout).GetChildAt(1) as BottomNavigationView;
                bottomNavigationView.ItemSelected += BottomNavigationView_ItemSelected;

                bottomNavigationMenuView = bottomNavigationView.GetChildAt(0) as BottomNavigationMenuView;

                normalTextColour = extendedTabbedPage.BarTextColor.ToAndroid();
                normalTabColour = extendedTabbedPage.UnselectedTabColor.ToAndroid();
                selectedTabColour = extendedTabbedPage.SelectedTabColor.ToAndroid();

                // Tracking starts from the default tab, so the first tap knows which tab to paint
                // back to normal.
                lastItemId = extendedTabbedPage.DefaultTabIndex;

                // Exactly four tab positions are painted. The selected tab shows its icon and text
                // in the unselected tab colour on the selected tab colour; the other tabs show the
                // bar text colour on the unselected tab colour.
                for (int ii = 0; ii < 4; ii++)
                {
                    if (ii == extendedTabbedPage.DefaultTabIndex)
                    {
                        SetTabColors(bottomNavigationMenuView.GetChildAt(ii) as BottomNavigationItemView, normalTabColour, selectedTabColour);
                    }
                    else
                    {
                        SetTabColors(bottomNavigationMenuView.GetChildAt(ii) as BottomNavigationItemView, normalTextColour, normalTabColour);
                    }
                }
            }

            if (e.OldElement != null)
            {
                // Detaches the handler from the stored bar when the element is replaced or
                // removed.
                bottomNavigationView.ItemSelected -= BottomNavigationView_ItemSelected;
            }
        }

        void BottomNavigationView_ItemSelected(object sender, NavigationBarView.ItemSelectedEventArgs e)
        {
            if (lastItemId != -1)
            {
                // Item ids are used directly as child positions in the menu view, so each id must
                // match its tab's index. For example, with default tab 0, tapping tab 2 paints tab
                // 0 back to normal, highlights tab 2 and sets lastItemId to 2.
                SetTabColors(bottomNavigationMenuView.GetChildAt(lastItemId) as BottomNavigationItemView, normalTextColour, normalTabColour);
            }
            SetTabColors(bottomNavigationMenuView.GetChildAt(e.Item.ItemId) as BottomNavigationItemView, normalTabColour, selectedTabColour);

            // Passes the item on to the base renderer's OnNavigationItemSelected so its own tab
            // selection handling still runs.
            OnNavigationItemSelected(e.Item);

            lastItemId = e.Item.ItemId;
        }
        #endregion

        #region Private Methods
        private void SetTabColors(BottomNavigationItemView bottomNavigationItemView, Android.Graphics.Color foregroundColour, Android.Graphics.Color backgroundColour)
        {
            // This expects the Material item layout: child 0 is a FrameLayout whose second child
            // is the icon, tinted here in the foreground colour, and child 1 is a BaselineLayout
            // holding the small and large labels.
            bottomNavigationItemView.SetBackgroundColor(backgroundColour);
            ((AppCompatImageView)((FrameLayout)bottomNavigationItemView.GetChildAt(0)).GetChildAt(1)).SetColorFilter(foregroundColour);
            var childView = bottomNavigationItemView.GetChildAt(1);
            var smallLabel = (TextView)((BaselineLayout)childView).GetChildAt(0);
            var largeLabel = (TextView)((BaselineLayout)childView).GetChildAt(1);
            // Both labels get the colour, so the text colour holds whichever of the two labels the
            // item is showing.
            smallLabel.SetTextColor(foregroundColour);
            largeLabel.SetTextColor(foregroundColour);
        }
        #endregion
    }
}
