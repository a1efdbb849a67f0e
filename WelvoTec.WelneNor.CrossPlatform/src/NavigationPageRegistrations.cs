/*
 * Registers seven pairings on the given factory, each linking a navigation container view model to
 * a function that returns a new page for its root view model. Those pages come from
 * Application.Current.GetPageAsNewInstance, and the functions are only passed here, never invoked.
 * The pairings cover plan, search, timetable, trip, notice, onboarding and highlights. Once
 * registration is finished, the factory is installed as XamvvmCore's current factory, and debug
 * log lines mark the start and end of the work.
 */
using Xamvvm;
using Xamarin.Forms;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Plan;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Timetable;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.PushedContent;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Startup;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.More;

namespace WelvoTec.WelneNor.CrossPlatform
{
    public static class NavigationPageRegistrations
    {
        /// <summary>
        /// An extension method, so it is called on the factory instance that will then become
        /// current.
        /// </summary>
        public static void RegisterNavigationPages(this XamvvmFormsRxUIFactory factory)
        {
            factory.LogDebug("NavigationPageRegistrations.RegisterNavigationPages()");

            // Plan
            factory.RegisterNavigationPage<PlanJourneyNavigationViewModel>(
                 () => { return Application.Current.GetPageAsNewInstance<PlanJourneyViewModel>(); }
             );

            // Search
            factory.RegisterNavigationPage<SearchNavigationViewModel>(
                () => { return Application.Current.GetPageAsNewInstance<SearchViewModel>(); }
            );

            // Timetable
            factory.RegisterNavigationPage<TimetableNavigationViewModel>(
                () => { return Application.Current.GetPageAsNewInstance<TimetableViewModel>(); }
            );
            factory.RegisterNavigationPage<TripNavigationViewModel>(
                () => { return Application.Current.GetPageAsNewInstance<TripViewModel>(); }
            );

            // PushedContent
            factory.RegisterNavigationPage<NoticeNavigationViewModel>(
                () => { return Application.Current.GetPageAsNewInstance<NoticeViewModel>(); }
            );

            // Startup
            factory.RegisterNavigationPage<OnboardingNavigationViewModel>(
                () => { return Application.Current.GetPageAsNewInstance<OnboardingViewModel>(); }
            );

            // More
            factory.RegisterNavigationPage<HighlightsNavigationViewModel>(
                () => { return Application.Current.GetPageAsNewInstance<HighlightsViewModel>(); }
            );

            // Runs after every registration, so the factory made current already holds all the
            // navigation mappings.
            XamvvmCore.SetCurrentFactory(factory);

            factory.LogDebug("NavigationPageRegistrations.RegisterNavigationPages(): done");
        }
    }
}
