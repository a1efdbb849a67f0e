/*
 * Holds a location log as one text string; Init copies the given log into the bindable property.
 */
using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels.More
{
    public class LocationLogViewModel : BaseRxViewModel
    {
        [Reactive] public string LocationLogAsText { get; set; }

        public override string AnalyticsTitle => string.Empty;

        public void Init( string log )
        {
            LocationLogAsText = log;
        }
    }
}
