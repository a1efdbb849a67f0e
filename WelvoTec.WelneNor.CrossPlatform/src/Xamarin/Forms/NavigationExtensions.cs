/*
 * Builds a dictionary describing the pages currently on screen, starting from the application's
 * main NavigationPage. Each entry is keyed by the page's hash code and holds its type name and
 * title. The application overload adds the main page's entry, then walks its navigation stack and
 * modal stack and hands each child to the page overload. That overload recurses through tabbed
 * pages and nested navigation pages and adds an entry for every other page it meets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelvoTec.WelneNor.CrossPlatform.Pages.Startup;

namespace Xamarin.Forms
{
    public static class NavigationExtensions
    {
        public static Dictionary<string, string> GenerateNavigationStack(this Application application)
        {
            var navigationStack = new Dictionary<string, string>();

            if (application.MainPage is NavigationPage mainNavigationPage)
            {
                navigationStack.AddSafe(mainNavigationPage.GetPageAnalyticsInfo());

                foreach (var childpage in mainNavigationPage.Navigation?.NavigationStack)
                {
                    childpage.GenerateNavigationStack(navigationStack);
                }
                foreach (var modalChildPage in mainNavigationPage.Navigation?.ModalStack)
                {
                    modalChildPage.GenerateNavigationStack(navigationStack);
                }
            }

            return navigationStack;
        }

        /// <summary>
        /// Does nothing when IsNullOrEmpty holds for data, which is why the application overload
        /// adds the main page's entry before recursing. A tabbed page adds itself and then follows
        /// only its CurrentPage. A navigation page adds no entry of its own and walks its stacks,
        /// skipping itself by reference so it cannot recurse into itself.
        /// </summary>
        public static Dictionary<string, string> GenerateNavigationStack(this Page page, Dictionary<string, string> data)
        {
            if (page != null && !data.IsNullOrEmpty())
            {
                if (page is TabbedNavigationPage tabbedControllerPage)
                {
                    data.AddSafe(tabbedControllerPage.GetPageAnalyticsInfo());
                    if (tabbedControllerPage.CurrentPage != null)
                        tabbedControllerPage.CurrentPage.GenerateNavigationStack(data);
                }
                else if (page is NavigationPage navigationPage)
                {
                    var navigationStack = navigationPage.Navigation?.NavigationStack;
                    if (!navigationStack.Contains(page))
                    {
                        foreach (var childpage in navigationStack)
                        {
                            if (!ReferenceEquals(childpage, page))
                                childpage.GenerateNavigationStack(data);
                        }
                    }

                    var modalStack = navigationPage.Navigation?.ModalStack;
                    if (!modalStack.Contains(page))
                    {
                        foreach (var childpage in modalStack)
                        {
                            if (!ReferenceEquals(childpage, page))
                                childpage.GenerateNavigationStack(data);
                        }
                    }
                }
                else
                {
                    data.AddSafe(page.GetPageAnalyticsInfo());
                }
            }

            return data;
        }

        private static KeyValuePair<string, string> GetPageAnalyticsInfo(this Page page)
        {
            var screenId = page.GetHashCode().ToString();
            // For a page of type SettingsPage with a null title, this gives "SettingsPage (No page
            // title)".
            var screenName = $"{page.GetType().Name} ({(page.Title ?? "No page title")})";

            return new KeyValuePair<string, string>(screenId, screenName);
        }
    }
}
