/*
 * Holds one row of a timetable grid: a stop or station, its route line, and up to three trip ids
 * with their times. Its two commands pass control to the parent timetable view model. The stop
 * command reloads the parent's timetable for this row's stop, and the trip command opens a modal
 * trip page. Both commands do nothing while ParentViewModel is null.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using WelvoTec.CALDAREL.API.Client.Models;
using Xamvvm;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels.Timetable
{
    public class TimetableGridRowViewModel : BaseRxViewModel
    {
        public TimetableViewModel ParentViewModel;

        public override string AnalyticsTitle { get { return String.Empty; } }

        public bool IsStation { get; set; }
        public string StopOrStationId { get; set; }
        public string Description { get; set; }
        public string LocationId { get; set; }
        public string LocationDescription { get; set; }
        public TimetableStop Stop { get; set; }
        public LatLng Position { get; set; }

        /// <summary>
        /// [Reactive] properties raise change notifications when set. TripCommand needs both route
        /// values to be non-empty before it opens a trip.
        /// </summary>
        [Reactive] public string RouteLineId { get; set; }
        [Reactive] public string RouteLineName { get; set; }

        [Reactive] public string StopId { get; set; }
        [Reactive] public string StopName { get; set; }
        [Reactive] public bool IsFavourite { get; set; }

        [Reactive] public string Trip1Id { get; set; }
        [Reactive] public string Trip2Id { get; set; }
        [Reactive] public string Trip3Id { get; set; }

        [Reactive] public string Trip1Time { get; set; }
        [Reactive] public string Trip2Time { get; set; }
        [Reactive] public string Trip3Time { get; set; }

        // STOP COMMAND
        public ReactiveCommand<Unit, Unit> StopCommand { get; private set; }

        // TRIP COMMAND
        public ReactiveCommand<string, Unit> TripCommand { get; private set; }

        /// <summary>
        /// Both commands are disposed together with EventSubscriptions.
        /// </summary>
        public TimetableGridRowViewModel()
        {
            // Execution ends when the reload finishes, and a failure reaches ThrownExceptions.
            StopCommand = ReactiveCommand.CreateFromTask(ShowStopAsync).DisposeWith(EventSubscriptions);

            // The command parameter is the trip id to open.
            TripCommand = ReactiveCommand.CreateFromTask<string, Unit>(ShowTripAsync).DisposeWith(EventSubscriptions);

        }

        async Task ShowStopAsync()
        {
            if (ParentViewModel != null)
            {
                // The item is marked as a Stop result and carries the parent's current vehicle
                // type, so the reload is for this row's stop.
                var searchItemViewModel = new SearchItemViewModel() { Id = StopId, Title = StopName, VehicleType = ParentViewModel.SelectedTimetableFor.VehicleType, SearchResultType = SearchResultType.Stop };

                await ParentViewModel.InitialiseTimetable(searchItemViewModel);
            }
        }

        async Task<Unit> ShowTripAsync(string tripId)
        {
            // If any of these values is missing, no page opens, but the command still completes
            // normally.
            if (ParentViewModel != null && !String.IsNullOrEmpty(tripId) && !String.IsNullOrEmpty(RouteLineName) && !String.IsNullOrEmpty(RouteLineId))
                await ParentViewModel.PushModalPageAsNewInstanceAsync<TripNavigationViewModel, TripViewModel>((viewModel) =>
                {
                    // This callback sets up the trip view model for the new modal page.
                    viewModel.Title = RouteLineName;
                    viewModel.IsMenuEnabled = true;
                    viewModel.Init(tripId, RouteLineName, RouteLineId);
                });

            // Unit.Default is the command's result value.
            return Unit.Default;
        }
    }
}
