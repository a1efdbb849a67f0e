/*
 * Holds the times, fare, transfers, legs and notice severity of one journey option, all filled in
 * from outside, and sends a tap back to the parent list to open the itinerary. Disposing the
 * option also disposes each leg view model it holds.
 */
using System;
using System.Collections.ObjectModel;
using System.Reactive;
using System.Reactive.Disposables;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels.Plan
{
    /// <summary>
    /// One journey option in the plan results; tapping it opens the option as an itinerary.
    /// </summary>
    public class PlanJourneyOptionViewModel : BaseRxViewModel
    {
        public override string AnalyticsTitle => string.Empty;

        /// <summary>
        /// Must be set before the option is tapped, since the command calls it directly.
        /// </summary>
        public PlanJourneyViewModel Parent { get; set; }
        public int SortOrder { get; set; }

        [Reactive] public DateTime StartTime { get; set; }
        [Reactive] public DateTime EndTime { get; set; }
        [Reactive] public DateTime FirstDepartureTime { get; set; }
        [Reactive] public DateTime LastArrivalTime { get; set; }
        [Reactive] public TimeSpan Duration { get; set; }
        [Reactive] public double? TotalFare { get; set; }
        [Reactive] public int Transfers { get; set; }
        [Reactive] public ObservableCollection<PlanJourneyOptionLegViewModel> Legs { get; set; }
        [Reactive] public ServiceNoticeSeverity? ServiceNoticeSeverity { get; set; }

        public ReactiveCommand<Unit, Unit> OptionTappedCommand { get; private set; }

        public PlanJourneyOptionViewModel()
        {
            // The outputScheduler makes the command's results and state changes arrive on the main
            // thread.
            OptionTappedCommand = ReactiveCommand.CreateFromTask(() => Parent.NavigateToItinerary(this), outputScheduler: RxApp.MainThreadScheduler)
                .DisposeWith(EventSubscriptions);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                // Each leg has its own subscriptions, so the legs are disposed with the option;
                // Legs is null when it was never filled.
                Legs?.ForEach(x => x.Dispose());
            }
        }
    }
}
