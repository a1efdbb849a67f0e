/*
 * Shows a planned itinerary as a map with pins, route overlays and a detail sheet, keeping these
 * in step with a `PlanItineraryViewModel` through reactive bindings. The constructor sets the fare
 * item template and hooks map pin selection and sheet anchoring to handlers. `SetupSubscriptions`
 * then maps view model state onto the page's controls: title, pins, overlays, times, zones, fares,
 * alerts, disruptions and delays. Most pipelines switch to `RxApp.MainThreadScheduler` before
 * touching a control. Each one is added to the supplied `CompositeDisposable`, so disposing it
 * ends them together.
 */
using ReactiveUI;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using WelvoTec.WelneNor.Common;
using WelvoTec.WelneNor.CrossPlatform.Converters;
using WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps;
using WelvoTec.WelneNor.CrossPlatform.Resources;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using WelvoTec.CALDAREL.API.Client.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamvvm;

namespace WelvoTec.WelneNor.CrossPlatform.Pages
{
    public partial class PlanItineraryPage : BaseRxContentPage<PlanItineraryViewModel>
    {
        bool _bottomSheetSet;

        public PlanItineraryPage()
        {
            InitializeComponent();
            // Each fare item is built through `LoadDataTemplate`; the items come from the `Fares`
            // binding further down.
            fareDetailRepeater.ItemTemplate = new DataTemplate(LoadDataTemplate);
            mapView.SelectionChanged += OnMapPinSelectionChanged;
            detailSheet.OnAnchored += OnInternalDetailSheetAnchored;
        }

        /// <summary>
        /// Each pipeline is disposed with `eventSubscriptions`, except the `Toggled` handler on the
        /// stop alarm switch, which is attached as a plain event.
        /// </summary>
        protected override void SetupSubscriptions(CompositeDisposable eventSubscriptions)
        {
            this.WhenAnyValue(vm => vm.ViewModel.Title)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.Title)
                .DisposeWith(eventSubscriptions);

            // `DistinctUntilChanged` drops repeats of the same region and visibility pair. Only a
            // non-null region on a visible map passes the filter.
            this.WhenAnyValue(x => x.mapView.VisibleRegion, x => x.mapView.IsVisible)
                .DistinctUntilChanged()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Where(x => x.Item1 != null && x.Item2)
                .Subscribe(x =>
                {
                    // On Android, a centre latitude strictly between -1 and 1 is treated as an
                    // empty region, and the map jumps to the default region without animation. For
                    // example, 0.0 or 0.4 trigger the jump, but exactly -1 or 1 do not.
                    if (Device.RuntimePlatform == Device.Android &&
                        -1 < x.Item1.Center.Latitude && x.Item1.Center.Latitude < 1)
                    {
                        this.LogDebug("PlanItineraryPage.SetupSubscriptions(): VisibleRegion empty.");
                        mapView.MoveToRegion(GlobalSettings.Default_MapRegion, false);
                    }
                })
                .DisposeWith(eventSubscriptions);

            this.WhenAnyValue(vm => vm.ViewModel.CombinedPins)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.mapView.Pins)
                .DisposeWith(eventSubscriptions);

            this.WhenAnyValue(vm => vm.ViewModel.Polylines)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.mapView.Overlays)
                .DisposeWith(eventSubscriptions);

            // The filter runs before the thread switch. The map moves each time both flags are
            // true together, including the first emission if both are already true.
            this.WhenAnyValue(vm => vm.ViewModel.IsInitialised, vm => vm.ViewModel.IsVisible)
                .Where(x => x.Item1 && x.Item2)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(v => mapView.MoveToRegion(null, false))
                .DisposeWith(eventSubscriptions);

            // Null or empty stop lists are skipped. For the rest, the selection animation is
            // awaited before the map is recentred on the new pins, so the recentring follows the
            // animation. `Select` yields a task per emission, and `Subscribe` only starts the
            // pipeline.
            this.WhenAnyValue(x => x.ViewModel.StopPins)
                .Where(x => !x.IsNullOrEmpty())
                .ObserveOn(RxApp.MainThreadScheduler)
                .Select(async x =>
                {
                    await AnimateNewStopSelection();
                    RecenterMapRegion(x);
                }).Subscribe()
                .DisposeWith(eventSubscriptions);

            // The user's position is drawn only while the page is visible and location services
            // are enabled. If either is false, it is hidden.
            this.WhenAnyValue(x => x.ViewModel.IsVisible, x => x.ViewModel.IsLocationServiceEnabled)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(x => mapView.IsShowingUser = x.Item1 && x.Item2)
                .DisposeWith(eventSubscriptions);

            this.WhenAnyValue(vm => vm.ViewModel.Items)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.bottomSheetRepeater.ItemsSource)
                .DisposeWith(eventSubscriptions);

            // Both bindings below subscribe to this pipeline separately. Each subscription
            // recomputes its own label from the same start and end pair.
            var datetimeSubscription = this.WhenAnyValue(x => x.ViewModel.StartDateTime, x => x.ViewModel.EndDateTime)
                .ObserveOn(RxApp.MainThreadScheduler);

            datetimeSubscription.Select(x => ConvertArrivalDepartureTime(x.Item1, x.Item2))
                .BindTo(this, v => v.timeLabel.Text)
                .DisposeWith(eventSubscriptions);
            datetimeSubscription.Select(x => ConvertTotalTravelTime(x.Item1, x.Item2))
                .BindTo(this, v => v.totalTimeLabel.Text)
                .DisposeWith(eventSubscriptions);

            this.WhenAnyValue(vm => vm.ViewModel.TotalZones)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Select(c => ConvertZone(c))
                .BindTo(this, v => v.zoneLabel.Text)
                .DisposeWith(eventSubscriptions);

            this.WhenAnyValue(vm => vm.ViewModel.Fares)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Select(c => ConvertFare(c))
                .BindTo(this, v => v.fareLabel.Text)
                .DisposeWith(eventSubscriptions);

            this.WhenAnyValue(vm => vm.ViewModel.IsLocationServiceEnabled)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.locationButton.IsVisible)
                .DisposeWith(eventSubscriptions);

            // `WhenAnyValue` also emits the current value, so any value of `IsCancellingAlerts`
            // resets the switch, even false. If the switch was on, this change raises `Toggled`,
            // which then removes the journey stop alarms.
            this.WhenAnyValue(x => x.ViewModel.IsCancellingAlerts)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(x =>
                {
                    stopAlarmSwitch.IsToggled = false;
                })
                .DisposeWith(eventSubscriptions);

            // Turning the switch on runs the command to set alarms. Turning it off, by the user or
            // by the reset above, removes them.
            stopAlarmSwitch.Toggled += (sender, e) =>
            {
                if (stopAlarmSwitch.IsToggled)
                {
                    ViewModel.SetJourneyStopAlarmsCommand.Execute(null);
                }
                else
                {
                    ViewModel.RemoveJourneyStopAlarms();
                }
            };

            this.WhenAnyValue(vm => vm.ViewModel.Fares)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.fareDetailRepeater.ItemsSource)
                .DisposeWith(eventSubscriptions);

            this.WhenAnyValue(vm => vm.ViewModel.NonWelvotecServicesRegions)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.nonwelvotecRegionsRepeater.ItemsSource)
                .DisposeWith(eventSubscriptions);

            this.BindCommand(ViewModel, vm => vm.ToggleFareDetailCommand, v => v.fareContainerTapGesture)
                    .DisposeWith(eventSubscriptions);

            this.BindCommand(ViewModel, vm => vm.ToggleFareDetailCommand, v => v.fareExpandableButton)
                    .DisposeWith(eventSubscriptions);

            // Besides showing or hiding the fare detail, this updates the expand button's
            // accessibility name and help text to match the current state.
            this.WhenAnyValue(vm => vm.ViewModel.IsFareDetailVisible)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(v =>
                {
                    fareDetailContainer.IsVisible = v;
                    fareExpandableButton.SetAutomationPropertiesName(v ? "Tap to hide additional fare information." : "Tap to display additional fare information.");
                    fareExpandableButton.SetAutomationPropertiesHelpText(v ? "Expanded" : "Collapsed");
                })
                .DisposeWith(eventSubscriptions);

            // A null or empty fare list hides the whole fare price area.
            this.WhenAnyValue(vm => vm.ViewModel.Fares)
                .ObserveOn(RxApp.MainThreadScheduler)
                .DistinctUntilChanged()
                .Select(x => !x.IsNullOrEmpty())
                .BindTo(this, v => v.farePricesContainer.IsVisible)
                .DisposeWith(eventSubscriptions);

            // The region list is hidden when there are no regions to show, null or empty alike.
            this.WhenAnyValue(vm => vm.ViewModel.NonWelvotecServicesRegions)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Select(x => !x.IsNullOrEmpty())
                .BindTo(this, v => v.nonwelvotecRegionsRepeater.IsVisible)
                .DisposeWith(eventSubscriptions);

            this.WhenAnyValue(vm => vm.ViewModel.IsFareDetailVisible)
                .ObserveOn(RxApp.MainThreadScheduler)
                .DistinctUntilChanged()
                .BindTo(this, v => v.fareDetailSeparator.IsVisible)
                .DisposeWith(eventSubscriptions);

            this.WhenAnyValue(vm => vm.ViewModel.HasAirtrainFare)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.airtrainContainer.IsVisible)
                .DisposeWith(eventSubscriptions);

            this.WhenAnyValue(vm => vm.ViewModel.ZoneSummary)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.zoneSummaryLabel.Text)
                .DisposeWith(eventSubscriptions);

            this.WhenAnyValue(vm => vm.ViewModel.MaxNoticeSeverity)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.disruptionButton.NoticeSeverity)
                .DisposeWith(eventSubscriptions);

            this.BindCommand(ViewModel, vm => vm.NavigateToDisruptionDetailCommand, v => v.disruptionButton)
                .DisposeWith(eventSubscriptions);

            // When any real-time delay exists, the button shows the localised itinerary delay
            // text. Otherwise it shows an empty string.
            this.WhenAnyValue(x => x.ViewModel.HasAnyRealTimeDelays)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Select(x => x ? Strings.RealTime_Delay_ItineraryAffected : string.Empty)
                .Subscribe(v =>
                {
                    realTimeDelayButton.DelayReason = v;
                })
                .DisposeWith(eventSubscriptions);


            // The expand button is turned 180 degrees while fare detail is shown and back to 0
            // when it is hidden.
            this.WhenAnyValue(vm => vm.ViewModel.IsFareDetailVisible)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Select(c => c ? 180 : 0)
                .BindTo(this, v => v.fareExpandableButton.Rotation)
                .DisposeWith(eventSubscriptions);

            // This watches the control's own `IsVisible`, which is set by the
            // `IsFareDetailVisible` subscription above. So the container animation runs after that
            // subscription shows or hides the detail.
            this.WhenAnyValue(v => v.fareDetailContainer.IsVisible)
                .Subscribe(x => AnimateContainer(fareDetailContainer, x))
                .DisposeWith(eventSubscriptions);

            // The sheet's bottom anchor is recomputed whenever VoiceOver state, header height or
            // the disruption button's visibility or height changes. A hidden disruption button
            // adds 0 whatever its height. For example, a hidden button with height 44 is passed as
            // 0.
            this
                .WhenAnyValue(x => x.IsVoiceOverEnabled, x => x.headerContainer.Height, x => x.disruptionButton.IsVisible, x => x.disruptionButton.Height)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Select(x => OnInternalHeightChanged(x.Item1, x.Item2, x.Item3 ? x.Item4 : 0))
                .BindTo(this, v => v.detailSheet.BottomAnchor)
                .DisposeWith(eventSubscriptions);

            // Accessibility setup adds its subscriptions to the same disposable, so they end with
            // the rest.
            SetupAccessibility(eventSubscriptions);
        }
    }
}
