/*
 * Backs the tabbed page set as the main page after registration and onboarding, and only supplies
 * an empty analytics title.
 */
namespace WelvoTec.WelneNor.CrossPlatform.ViewModels.Startup
{
    public class TabbedNavigationViewModel : BaseRxViewModel
    {
        public override string AnalyticsTitle => string.Empty;
    }
}
