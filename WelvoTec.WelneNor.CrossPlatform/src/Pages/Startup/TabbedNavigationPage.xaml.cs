/*
 * Builds the app's root tabbed screen. It creates four tabs, each wrapping the page resolved for
 * its view model in its own navigation stack. It then picks the starting tab from the account's
 * home-screen setting and records that choice to analytics. The constructor fills the tabs right
 * after the XAML loads and hides the outer navigation bar and back button.
 */
using Xamarin.Forms;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Resources;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;

using WelvoTec.WelneNor.CrossPlatform.ViewModels.Plan;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Timetable;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.More;
using Xamvvm;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Startup;

using WelvoTec.WelneNor.CrossPlatform.Controls;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;

namespace WelvoTec.WelneNor.CrossPlatform.Pages.Startup
{
    public partial class TabbedNavigationPage : BaseRxTabbedPage<TabbedNavigationViewModel>
    {
        public TabbedNavigationPage(IAccountSettings accountSettings, IAnalytics analytics)
        {
            InitializeComponent();
            // Tabs are created in code rather than XAML, so Children is only populated once this
            // call returns.
            InitPages(accountSettings, analytics);

            // Each tab carries its own NavigationPage, so hiding this page's bar and back button
            // keeps an outer navigation page from adding a second bar above them.
            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetHasBackButton(this, false);
        }

        void InitPages(IAccountSettings accountSettings, IAnalytics analytics)
        {
            this.LogDebug("TabbedNavigationPage.InitPages()");

            // Wrapping the page from GetPageAsNewInstance in a NavigationPage keeps pushes made
            // inside a tab within that tab's own stack; the "as Page" cast yields null if the
            // result is not a Page.
            var planPage = new NavigationPage(this.GetPageAsNewInstance<PlanJourneyViewModel>() as Page);
            planPage.Title = Strings.PageTitle_Plan;
            planPage.IconImageSource = "nav_plan";
            AutomationPropertiesExtensions.SetAutomationPropertiesHelpText(planPage, Strings.Plan_Accessiblity_Tab_Description);
            // The selected icon is the same name as IconImageSource with an "_on" suffix; every
            // tab below follows this pairing.
            ExtendedTabbedEffects.SetSelectedIcon(planPage, "nav_plan_on");

            var favouritesPage = new NavigationPage(this.GetPageAsNewInstance<FavouritesViewModel>() as Page);
            favouritesPage.Title = Strings.PageTitle_Favourites;
            favouritesPage.IconImageSource = "nav_favourites";
            AutomationPropertiesExtensions.SetAutomationPropertiesHelpText(favouritesPage, Strings.Favourite_Accessiblity_Tab_Description);
            ExtendedTabbedEffects.SetSelectedIcon(favouritesPage, "nav_favourites_on");

            var timetablesPage = new NavigationPage(this.GetPageAsNewInstance<TimetableViewModel>() as Page);
            timetablesPage.Title = Strings.PageTitle_Timetables;
            timetablesPage.IconImageSource = "nav_timetable";
            AutomationPropertiesExtensions.SetAutomationPropertiesHelpText(timetablesPage, Strings.TimetablePage_Accessiblity_Tab_Description);
            ExtendedTabbedEffects.SetSelectedIcon(timetablesPage, "nav_timetable_on");
            
            var morePage = new NavigationPage(this.GetPageAsNewInstance<MoreViewModel>() as Page);
            morePage.Title = Strings.PageTitle_More;
            morePage.IconImageSource = "nav_more";
            AutomationPropertiesExtensions.SetAutomationPropertiesHelpText(morePage, Strings.More_Page_Accessiblity_Tab_Description);
            ExtendedTabbedEffects.SetSelectedIcon(morePage, "nav_more_on");

            // The order of adding fixes the tab indices: Plan 0, Favourites 1, Timetables 2, More
            // 3. The HomeScreen checks below match these positions.
            Children.Add(planPage);
            Children.Add(favouritesPage);
            Children.Add(timetablesPage);
            Children.Add(morePage);

            // HomeScreen 1 selects Favourites and 2 selects Timetables. Any other value, such as 0
            // or 5, leaves CurrentPage unchanged and records "Plan" as the home screen.
            if (accountSettings.HomeScreen == 1)
            {
                CurrentPage = favouritesPage;
                analytics.RecordEvent(AnalyticsResources.HomeCategory, "Favourites", null);
            }
            else if (accountSettings.HomeScreen == 2)
            {
                CurrentPage = timetablesPage;
                analytics.RecordEvent(AnalyticsResources.HomeCategory, "Timetable", null);
            }
            else
            {
                analytics.RecordEvent(AnalyticsResources.HomeCategory, "Plan", null);
            }

            // The raw setting is stored, so for HomeScreen 2 the index is 2, which is Timetables'
            // position.
            DefaultTabIndex = accountSettings.HomeScreen;

            this.LogDebug("TabbedNavigationPage.InitPages(): done");
        }
    }
}
