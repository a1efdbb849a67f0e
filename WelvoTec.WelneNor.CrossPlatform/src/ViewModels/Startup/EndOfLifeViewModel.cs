/*
 * View model for the end-of-life screen; it only sets its analytics name and page title.
 */
using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels.Startup
{
    public class EndOfLifeViewModel : BaseRxViewModel
    {
        public override string AnalyticsTitle => "EndOfLife";

        public EndOfLifeViewModel()
        {
            Title = "Goodbye!";
        }
    }
}
