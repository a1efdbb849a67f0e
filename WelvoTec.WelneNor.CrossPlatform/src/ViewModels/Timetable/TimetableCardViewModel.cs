/*
 * Backs one timetable card for a single route. It holds the route's identity, stop type, highest
 * notice severity and favourite and school flags, and exposes up to three upcoming departures as
 * flat properties for binding. The constructor sets up reactive pipelines that derive the mode
 * icon, the disruption flags and the accessible description from those settable values. Each
 * pipeline is observed on the main scheduler and added to EventSubscriptions. Two commands
 * navigate through ParentViewModel and do nothing while it is null: one reloads the parent
 * timetable for this route, the other opens a trip page modally.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using ReactiveUI.Legacy;
using WelvoTec.WelneNor.Common.Extensions;
using WelvoTec.WelneNor.CrossPlatform.Extensions;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using Xamarin.Forms;
using Xamvvm;
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels.Timetable
{
    public class TimetableCardViewModel : BaseRxViewModel, IAccessibleItem
    {
        private ReactiveList<TimetableCardDepartureViewModel> _departureTimes = new ReactiveList<TimetableCardDepartureViewModel>();
        private string routeId;
        private string routeCode;
        private string routeName;
        private string routeDisplay;
        private string routeDescription;
        private StopType stopType;
        private Color stopTypeColor;
        private FileImageSource stopTypeImage;
        /// <summary>
        /// Null means the route has no service notice; the two disruption flags are derived only
        /// from whether this has a value.
        /// </summary>
        private ServiceNoticeSeverity? maxNoticeSeverity;
        private bool isFavourite;
        private bool isSchoolService;
        private ObservableAsPropertyHelper<bool> hasDisruption;
        private ObservableAsPropertyHelper<bool> hasNoDisruption;
        private ObservableAsPropertyHelper<string> accessibleDescription;

        public override string AnalyticsTitle => string.Empty;

        [Reactive]
        public string RouteId
        {
            get => routeId;
            set => this.RaiseAndSetIfChanged(ref routeId, value);
        }

        [Reactive]
        public string RouteCode
        {
            get => routeCode;
            set => this.RaiseAndSetIfChanged(ref routeCode, value);
        }

        [Reactive]
        public string RouteName
        {
            get => routeName;
            set => this.RaiseAndSetIfChanged(ref routeName, value);
        }

        [Reactive]
        public string RouteDisplay
        {
            get => routeDisplay;
            set => this.RaiseAndSetIfChanged(ref routeDisplay, value);
        }

        [Reactive]
        public string RouteDescription
        {
            get => routeDescription;
            set => this.RaiseAndSetIfChanged(ref routeDescription, value);
        }

        [Reactive]
        public StopType StopType
        {
            get => stopType;
            set => this.RaiseAndSetIfChanged(ref stopType, value);
        }

        [Reactive]
        public Color StopTypeColor
        {
            get => stopTypeColor;
            set => this.RaiseAndSetIfChanged(ref stopTypeColor, value);
        }

        [Reactive]
        public FileImageSource StopTypeImage
        {
            get => stopTypeImage;
            set => this.RaiseAndSetIfChanged(ref stopTypeImage, value);
        }

        [Reactive]
        public ServiceNoticeSeverity? MaxNoticeSeverity
        {
            get => maxNoticeSeverity;
            set => this.RaiseAndSetIfChanged(ref maxNoticeSeverity, value);
        }

        [Reactive]
        public bool IsFavourite
        {
            get => isFavourite;
            set => this.RaiseAndSetIfChanged(ref isFavourite, value);
        }

        [Reactive]
        public bool IsSchoolService
        {
            get => isSchoolService;
            set => this.RaiseAndSetIfChanged(ref isSchoolService, value);
        }

        [ObservableAsProperty]
        public bool HasDisruption => hasDisruption?.Value ?? false;

        [ObservableAsProperty]
        public bool HasNoDisruption => hasNoDisruption?.Value ?? false;

        [ObservableAsProperty]
        public string AccessibleDescription => accessibleDescription?.Value;

        /// <summary>
        /// Both commands need this set before they run, and Dispose clears it.
        /// </summary>
        public TimetableViewModel ParentViewModel { get; set; }

        /// <summary>
        /// The command's output is the Task returned by the async lambda, so a subscriber that
        /// needs navigation to finish must await that emitted value.
        /// </summary>
        public ReactiveCommand<Unit, Task> ShowRouteCommand { get; private set; }

        public ReactiveCommand<string, Unit> ShowTripCommand { get; private set; }

        public ReactiveList<TimetableCardDepartureViewModel> DepartureTimes
        {
            get => _departureTimes;
            // The per-slot properties below are computed getters with no notifications of their
            // own, so replacing the list raises each of them here. Adding to or removing from the
            // existing list in place raises none of them.
            set
            {
                this.RaiseAndSetIfChanged(ref _departureTimes, value);
                this.RaisePropertyChanged(nameof(FirstDeparture));
                this.RaisePropertyChanged(nameof(SecondDeparture));
                this.RaisePropertyChanged(nameof(ThirdDeparture));
                this.RaisePropertyChanged(nameof(FirstPlatformDescription));
                this.RaisePropertyChanged(nameof(SecondPlatformDescription));
                this.RaisePropertyChanged(nameof(ThirdPlatformDescription));
                this.RaisePropertyChanged(nameof(FirstDepartureDelayReason));
                this.RaisePropertyChanged(nameof(SecondDepartureDelayReason));
                this.RaisePropertyChanged(nameof(ThirdDepartureDelayReason));
                this.RaisePropertyChanged(nameof(FirstCanBoardDebark));
                this.RaisePropertyChanged(nameof(SecondCanBoardDebark));
                this.RaisePropertyChanged(nameof(ThirdCanBoardDebark));
            }
        }

        /// <summary>
        /// ElementAtOrDefault yields null for a missing slot, so with two departures ThirdDeparture
        /// is null; a null list also gives null through the conditional access.
        /// </summary>
        public TimetableCardDepartureViewModel FirstDeparture => DepartureTimes?.ElementAtOrDefault(0);

        public TimetableCardDepartureViewModel SecondDeparture => DepartureTimes?.ElementAtOrDefault(1);

        public TimetableCardDepartureViewModel ThirdDeparture => DepartureTimes?.ElementAtOrDefault(2);

        public string FirstPlatformDescription => FirstDeparture?.PlatformDescription;

        public string SecondPlatformDescription => SecondDeparture?.PlatformDescription;

        public string ThirdPlatformDescription => ThirdDeparture?.PlatformDescription;

        /// <summary>
        /// Gives a reason only for real-time departures; scheduled or missing departures give an
        /// empty string, while a real-time departure with null DelayFlags gives null.
        /// </summary>
        public string FirstDepartureDelayReason => FirstDeparture?.IsRealTime == true ? FirstDeparture.DelayFlags?.ToDisplayReason() : string.Empty;

        public string SecondDepartureDelayReason => SecondDeparture?.IsRealTime == true ? SecondDeparture.DelayFlags?.ToDisplayReason() : string.Empty;

        public string ThirdDepartureDelayReason => ThirdDeparture?.IsRealTime == true ? ThirdDeparture.DelayFlags?.ToDisplayReason() : string.Empty;

        /// <summary>
        /// An empty slot reports NormalStop rather than null, so bindings always get a defined
        /// boarding kind.
        /// </summary>
        public DepartureBoardingKind FirstCanBoardDebark => FirstDeparture?.CanBoardDebark ?? DepartureBoardingKind.NormalStop;

        public DepartureBoardingKind SecondCanBoardDebark => SecondDeparture?.CanBoardDebark ?? DepartureBoardingKind.NormalStop;

        public DepartureBoardingKind ThirdCanBoardDebark => ThirdDeparture?.CanBoardDebark ?? DepartureBoardingKind.NormalStop;

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "It is disposed in the base Dispose method")]
        public TimetableCardViewModel()
        {
            // DistinctUntilChanged compares the whole tuple, so the icon is rebuilt whenever any
            // one of the four values changes and is skipped when a notification repeats identical
            // values.
            this.WhenAnyValue(
                    x => x.StopType,
                    x => x.StopTypeColor,
                    x => x.IsSchoolService,
                    x => x.IsDarkMode)
                .DistinctUntilChanged()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Select(x => GetRouteIcon(x.Item1, x.Item2, x.Item3, x.Item4))
                .BindTo(this, y => y.StopTypeImage)
                .DisposeWith(EventSubscriptions);

            // True whenever MaxNoticeSeverity has a value, whatever the severity; it starts false
            // because HasDisruption falls back to false until the helper is assigned.
            this.WhenAnyValue(x => x.MaxNoticeSeverity)
                .Select(x => x.HasValue || x.HasValue)
                .DistinctUntilChanged()
                .ObserveOn(RxApp.MainThreadScheduler)
                .ToPropertyEx(this, v => v.HasDisruption)
                .DisposeWith(EventSubscriptions);

            // The opposite of HasDisruption, seeded with true so a card with no notice shows as
            // undisrupted before the first emission.
            this.WhenAnyValue(x => x.MaxNoticeSeverity)
                .Select(x => !x.HasValue || !x.HasValue)
                .DistinctUntilChanged()
                .ObserveOn(RxApp.MainThreadScheduler)
                .ToPropertyEx(this, v => v.HasNoDisruption, true)
                .DisposeWith(EventSubscriptions);

            // The last watched expression is the Changed member of DepartureTimes, so replacing
            // the list also re-evaluates the description, although its value is not used.
            // Emissions are dropped until both RouteDescription and RouteName are non-empty, so
            // the description stays empty for a half-filled card.
            this.WhenAnyValue(
                    x => x.IsFavourite,
                    x => x.StopType,
                    x => x.RouteDescription,
                    x => x.RouteName,
                    x => x.MaxNoticeSeverity,
                    x => x.DepartureTimes.Changed)
                .Where(x => !x.Item3.IsNullOrEmpty() && !x.Item4.IsNullOrEmpty())
                .Select(x => GetAccessibleDescription(x.Item1, x.Item2, x.Item3, x.Item4, x.Item5))
                .DistinctUntilChanged()
                .ObserveOn(RxApp.MainThreadScheduler)
                .ToPropertyEx(this, v => v.AccessibleDescription, string.Empty)
                .DisposeWith(EventSubscriptions);

            // ReactiveCommand.Create is passed the async lambda, so the command finishes as soon
            // as the Task exists, not when navigation ends.
            ShowRouteCommand = ReactiveCommand.Create<Task>(async () => await ShowRouteAsync(), null, RxApp.MainThreadScheduler)
                .DisposeWith(EventSubscriptions);

            ShowTripCommand = ReactiveCommand.CreateFromTask<string, Unit>(ShowTripAsync, null, RxApp.MainThreadScheduler)
                .DisposeWith(EventSubscriptions);
        }

        /// <summary>
        /// Builds text by appending fixed pieces in order. For example, a favourite non-school card
        /// with routeName "70", StopType Bus, routeDescription "City to Airport" and no notice
        /// produces "Favourite route 70 Bus City to Airport.  Tap to view route timetable . ".
        /// </summary>
        private string GetAccessibleDescription(bool isFavourite, StopType stopType, string routeDescription, string routeName, ServiceNoticeSeverity? maxNoticeSeverity)
        {
            string description = string.Empty;
            description += isFavourite ? "Favourite " : string.Empty;
            // The school-service wording reads the IsSchoolService property rather than a
            // parameter.
            description += IsSchoolService ? $"school service {routeName} " : $"route {routeName} ";
            description += $"{stopType.ToString()} {routeDescription}.  ";
            description += "Tap to view route timetable ";
            // With a severity value, the enum name is inserted, giving "and <severity> service
            // update. ".
            description += maxNoticeSeverity.HasValue && maxNoticeSeverity.HasValue ? $"and {maxNoticeSeverity.ToString()} service update. " : ". ";
            return description;
        }

        private async Task ShowRouteAsync()
        {
            if (ParentViewModel != null)
            {
                // Describes this route as a route-type search result, so the parent can load it as
                // if it had been chosen from search; the vehicle type comes from GetVehicleType.
                var item = new SearchItemViewModel
                {
                    Id = RouteId,
                    Title = RouteName,
                    VehicleType = GetVehicleType(StopType),
                    SearchResultType = SearchResultType.Route
                };

                await ParentViewModel.InitialiseTimetable(item, false, "");
            }
        }

        private async Task<Unit> ShowTripAsync(string tripId)
        {
            // A trip page opens only if the parent is set and the trip id, RouteDisplay and
            // RouteId are all non-empty; otherwise the method returns Unit without navigating.
            if (ParentViewModel != null && !string.IsNullOrEmpty(tripId) && !string.IsNullOrEmpty(RouteDisplay) && !string.IsNullOrEmpty(RouteId))
            {
                // The callback configures the new TripViewModel before the page is pushed, passing
                // the trip id with this card's display text and route id.
                await ParentViewModel.PushModalPageAsNewInstanceAsync<TripNavigationViewModel, TripViewModel>(vm =>
                {
                    vm.Title = RouteDisplay;
                    vm.IsMenuEnabled = true;
                    vm.Init(tripId, RouteDisplay, RouteId);
                });
            }

            return Unit.Default;
        }

        /// <summary>
        /// Returns image file names as strings, which Xamarin.Forms converts implicitly to
        /// FileImageSource. Bus, ferry and tram depend only on the stop type and theme: a dark-mode
        /// school bus gives "mode_schoolbus_dark". The colour matters only for any other stop type.
        /// </summary>
        private static FileImageSource GetRouteIcon(StopType stopType, Color stopTypeColor, bool isSchoolService, bool isDarkMode)
        {
            string colorSuffix = isDarkMode ? "dark" : "light";
            if (stopType == StopType.Bus)
            {
                if (isSchoolService)
                {
                    return $"mode_schoolbus_{colorSuffix}";
                }

                return $"mode_bus_{colorSuffix}";
            }

            if (stopType == StopType.Ferry)
            {
                return $"mode_ferry_{colorSuffix}";
            }

            if (stopType == StopType.Tram)
            {
                return $"mode_tram_{colorSuffix}";
            }

            // The hex code is lower-cased so letter case does not affect the match. A colour
            // matching no case falls through to the default name, for example
            // "mode_train_default_light.png" in light mode.
            switch (stopTypeColor.ToHexCode().ToLower())
            {
                case "#ffc425":
                    return $"mode_train_yellow_{colorSuffix}.png";
                case "#e31837":
                    return $"mode_train_red_{colorSuffix}.png";
                case "#008752":
                    return $"mode_train_green_{colorSuffix}.png";
                case "#00467f":
                    return $"mode_train_darkblue_{colorSuffix}.png";
                case "#a54399":
                    return $"mode_train_purple_{colorSuffix}.png";
                case "#1578be":
                    return $"mode_train_lightblue_{colorSuffix}.png";
                default:
                    return $"mode_train_default_{colorSuffix}.png";
            }
        }

        /// <summary>
        /// Maps each of the four known stop types to the vehicle type with the same name, and any
        /// other value to VehicleType.Any.
        /// </summary>
        private static VehicleType GetVehicleType(StopType stopType)
        {
            if (stopType == StopType.Bus)
            {
                return VehicleType.Bus;
            }

            if (stopType == StopType.Train)
            {
                return VehicleType.Train;
            }

            if (stopType == StopType.Ferry)
            {
                return VehicleType.Ferry;
            }

            if (stopType == StopType.Tram)
            {
                return VehicleType.Tram;
            }

            return VehicleType.Any;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                // Dropping the parent reference after base disposal means a disposed card no
                // longer holds the TimetableViewModel.
                ParentViewModel = null;
            }
        }
    }
}
