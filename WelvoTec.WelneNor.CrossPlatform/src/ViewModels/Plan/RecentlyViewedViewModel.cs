/*
 * Carries the ids, texts and icon of one recently viewed journey or trip and hands a tap to its
 * parent plan view model, which decides what to open.
 */
using System.Reactive;
using System.Reactive.Disposables;
using ReactiveUI;
using WelvoTec.WelneNor.Data.Models;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels.Plan
{
    /// <summary>
    /// A recently viewed journey or trip on the plan screen; tapping it plans the journey again
    /// or reopens the trip.
    /// </summary>
    public class RecentlyViewedViewModel : BaseRxViewModel
    {
        public override string AnalyticsTitle => string.Empty;

        public PlanJourneyViewModel Parent { get; set; }
        public RecentViewedType Type { get; set; }
        public ImageSource IconSource { get; set; }
        public string PrimaryId { get; set; }
        public string PrimaryDescription { get; set; }
        public string SecondaryId { get; set; }
        public string SecondaryDescription { get; set; }
        public string AccessibleDescription { get; set; }
        public string AccessibleHelpText { get; set; }

        public ReactiveCommand<Unit, Unit> TappedCommand { get; private set; }

        public RecentlyViewedViewModel()
        {
            // Only the Trip type reopens a trip; every other RecentViewedType is replayed as a
            // journey, so a new type lands on the journey path unless it is handled here. Parent
            // must be set before a tap.
            TappedCommand = ReactiveCommand.CreateFromTask(() => Type == RecentViewedType.Trip ? Parent.NavigateToTrip(this) : Parent.DisplayRecentJourney(this), outputScheduler: RxApp.MainThreadScheduler)
                .DisposeWith(EventSubscriptions);
        }
    }
}
