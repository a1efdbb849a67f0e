using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels.Plan
{
    /// <summary>
    /// One leg of a journey option: a walk with its distance, or a ride with its route badge.
    /// </summary>
    public class PlanJourneyOptionLegViewModel : BaseRxViewModel
    {
        public override string AnalyticsTitle => string.Empty;

        public PlanJourneyOptionViewModel Parent { get; set; }

        [Reactive] public VehicleType VehicleType { get; set; }
        [Reactive] public int DistanceMetres { get; set; }
        [Reactive] public TimeSpan Duration { get; set; }
        [Reactive] public string RouteCode { get; set; }
        [Reactive] public string RouteHexColor { get; set; }
        [Reactive] public bool IsDestination { get; set; }
        [Reactive] public ServiceNoticeSeverity? ServiceNoticeSeverity { get; set; }

        [ObservableAsProperty] public string AccessibleDescription { get; }

        /// <summary>
        /// A tapped leg opens its whole option, as a tap elsewhere on the option does.
        /// </summary>
        public ReactiveCommand<Unit, Unit> OptionLegTappedCommand { get; private set; }

        public PlanJourneyOptionLegViewModel()
        {
            OptionLegTappedCommand = ReactiveCommand.CreateFromTask(() => Parent.Parent.NavigateToItinerary(Parent), outputScheduler: RxApp.MainThreadScheduler)
                .DisposeWith(EventSubscriptions);

            // "Walk 350m, 5 minutes" or "Bus 40, 12 minutes".
            this.WhenAnyValue(x => x.VehicleType, x => x.DistanceMetres, x => x.RouteCode, x => x.Duration)
                .Select(x => x.Item1 == VehicleType.Walk
                    ? $"{x.Item1} {x.Item2}m, {x.Item4.TotalMinutes} minutes"
                    : $"{x.Item1} {x.Item3}, {x.Item4.TotalMinutes} minutes")
                .ToPropertyEx(this, x => x.AccessibleDescription, string.Empty)
                .DisposeWith(EventSubscriptions);
        }
    }
}
