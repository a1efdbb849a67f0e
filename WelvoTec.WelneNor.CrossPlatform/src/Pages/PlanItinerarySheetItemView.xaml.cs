/*
 * Shows one leg of a planned itinerary by pushing view-model values into the controls declared in
 * the XAML half of this partial class. The constructor sets up the stop list's item template, then
 * builds one reactive pipeline per displayed value. Each pipeline watches view-model properties,
 * moves to the main thread, optionally filters or formats the value, and writes it to a control.
 * Every subscription is added to the shared EventSubscriptions collection so it can be torn down
 * together. Dispose detaches event handlers from several controls after the base class has
 * disposed.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using ReactiveUI.XamForms;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using ReactiveUI;
using WelvoTec.WelneNor.CrossPlatform.Themes;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.CALDAREL.API.Client.Models;
using Xamarin.Forms.Xaml;

namespace WelvoTec.WelneNor.CrossPlatform.Pages
{
    public partial class PlanItinerarySheetItemView
        :
            BaseRxContentView<PlanItinerarySheetItemViewModel>
    {

        private bool _isStopListInit = false;
        private double _originalContainerHeight = default;
        private bool toBeRemoved;

        public PlanItinerarySheetItemView()
        {
            // The named controls used below exist only after InitializeComponent, so the template
            // and subscriptions must be set up after it.
            InitializeComponent();
            stopList.ItemTemplate = CreateStopItemTemplate();
            // Passing the inherited EventSubscriptions ties every pipeline's lifetime to that one
            // composite disposable.
            SetupSubscriptions(EventSubscriptions);
        }

        private void SetupSubscriptions(System.Reactive.Disposables.CompositeDisposable eventSubscriptions)
        {
            // WhenAnyValue over the ViewModel.X path emits again whenever either the ViewModel
            // instance or the property changes, so swapping the view model refreshes every binding
            // below.
            this
                .WhenAnyValue(vm => vm.ViewModel.SkippedLegDescription, vm => vm.ViewModel.SkippedLeg)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Where(arg => arg.Item1 != null && arg.Item2 == true)
                .Subscribe(arg =>
                {
                    skippedStopLabel.IsVisible = arg.Item2;
                    skippedStopLabel.Text = arg.Item1;
                    startTimeLabel.IsVisible = false;
                })
                .DisposeWith(eventSubscriptions);

            // ObserveOn(RxApp.MainThreadScheduler) appears on each value pipeline because
            // Xamarin.Forms controls may only be changed on the UI thread.
            this
                .WhenAnyValue(vm => vm.ViewModel.StartDateTime)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Select(c => c.ToShortTimeString().ToLower().Replace(" ", string.Empty))
                .BindTo(this, v => v.startTimeLabel.Text)
                .DisposeWith(eventSubscriptions);

            this
                .WhenAnyValue(vm => vm.ViewModel.DepartureTime)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Where(x => !string.IsNullOrEmpty(x))
                .Subscribe(x => realTimeLabel.Text = x)
                .DisposeWith(eventSubscriptions);

            this
                .WhenAnyValue(vm => vm.ViewModel.FromStopName)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(x =>
                {
                    fromStopLabel.IsVisible = !string.IsNullOrEmpty(x);
                    fromStopLabel.Text = x;
                })
                .DisposeWith(eventSubscriptions);

            // Platform wording and colour depend on PlatformChanged: unchanged shows the localized
            // platform title before the number in plain text colour, changed shows the raw value
            // in link colour.
            this
                .WhenAnyValue(vm => vm.ViewModel.FromStopPlatform, vm => vm.ViewModel.PlatformChanged)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(x =>
                {
                    if (x.Item2 == false)
                    {
                        fromPlatformLabel.Text = $"{Strings.TimetablePage_Platform_Title} {x.Item1}";
                        // IsDarkMode is read at the moment of emission, not observed here, so the
                        // colour is only recomputed when the platform or PlatformChanged emits.
                        if (ViewModel.IsDarkMode)
                        {
                            fromPlatformLabel.TextColor = (Color)Colors.Instance["dark-text"];
                        }
                        else
                        {
                            fromPlatformLabel.TextColor = (Color) Colors.Instance["light-text"];
                        }
                    }
                    else
                    {
                        fromPlatformLabel.Text = x.Item1;
                        if (ViewModel.IsDarkMode)
                        {
                            fromPlatformLabel.TextColor = (Color) Colors.Instance["dark-link"];
                        }
                        else
                        {
                            fromPlatformLabel.TextColor = (Color)Colors.Instance["light-link"];
                        }
                    }
                })
                .DisposeWith(eventSubscriptions);

            // Visibility comes from a separate pipeline on the platform value alone, so text and
            // colour are set by the pipeline above.
            this
                .WhenAnyValue(vm => vm.ViewModel.FromStopPlatform)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Select(c => !c.IsNullOrEmpty())
                .BindTo(this, v => v.fromPlatformLabel.IsVisible)
                .DisposeWith(eventSubscriptions);

            this
                .WhenAnyValue(vm => vm.ViewModel.VehicleType)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(x =>
                {
                    // Foot shows only the walk section, any other type except None shows only the
                    // trip section, and None hides both.
                    walkContainer.IsVisible = x == VehicleType.Foot && x != VehicleType.None;
                    tripContainer.IsVisible = x != VehicleType.Foot && x != VehicleType.None;
                })
                .DisposeWith(eventSubscriptions);

            this
                .WhenAnyValue(vm => vm.ViewModel.RouteColor)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Where(x => !string.IsNullOrEmpty(x))
                .Subscribe(x =>
                {
                    // Empty colours are filtered before Color.FromHex, so the border keeps its
                    // last colour when none is supplied.
                    routeContainer.BorderColor = Color.FromHex(x);
                })
                .DisposeWith(eventSubscriptions);

            this
                .WhenAnyValue(vm => vm.ViewModel.VehicleType, vm => vm.ViewModel.RouteDescription)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Where(x => !string.IsNullOrEmpty(x.Item2))
                .Subscribe(x =>
                {
                    routeCodeLabel.Text = x.Item2;
                    // Bus route descriptions use the Medium named size, every other vehicle type
                    // the Small size.
                    routeCodeLabel.FontSize = x.Item1 == VehicleType.Bus
                        ? Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                        : Device.GetNamedSize(NamedSize.Small, typeof(Label));
                })
                .DisposeWith(eventSubscriptions);

            // Changing any of vehicle type, route colour, school-service flag or dark mode
            // rebuilds the route icon from all four values.
            this
                .WhenAnyValue(vm => vm.ViewModel.VehicleType, vm => vm.ViewModel.RouteColor, vm => vm.ViewModel.IsSchoolService, vm => vm.ViewModel.IsDarkMode)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Select(x => x.Item1.ToFileImageSource(x.Item2, x.Item3, x.Item4))
                .BindTo(this, v => v.routeTypeIcon.Source)
                .DisposeWith(eventSubscriptions);

            this
                .WhenAnyValue(vm => vm.ViewModel.ToStopName)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Where(x => !string.IsNullOrEmpty(x))
                .Subscribe(x => toStopLabel.Text = $"To {x}")
                .DisposeWith(eventSubscriptions);
            
            // For 5 stops and 12 minutes the label reads "5 stops (about 12 min)"; no filter is
            // applied, so default values are shown as they are.
            this
                .WhenAnyValue(vm => vm.ViewModel.TotalStops, vm => vm.ViewModel.DurationM)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(x => tripDurationLabel.Text = $"{x.Item1} stops (about {x.Item2} min)")
                .DisposeWith(eventSubscriptions);

            this
                .WhenAnyValue(vm => vm.ViewModel.DistanceM, vm => vm.ViewModel.DurationM)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(x =>
                {
                    distanceLabel.Text = $"Walk {x.Item1} metres";
                    walkDurationLabel.Text = $"About {x.Item2} min";
                    // The screen-reader name is built from both label texts after they are set,
                    // giving for example "Walk 400 metres, About 5 min".
                    distanceLabel.SetAutomationPropertiesName($"{distanceLabel.Text}, {walkDurationLabel.Text}");
                })
                .DisposeWith(eventSubscriptions);

            this
                .WhenAnyValue(vm => vm.ViewModel.MaxServiceNotice)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.disruptionButton.NoticeSeverity)
                .DisposeWith(eventSubscriptions);
            
            this
                .WhenAnyValue(vm => vm.ViewModel.RealTimeDelayReason)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.realTimeDelayButton.DelayReason)
                .DisposeWith(eventSubscriptions);
            
            // The stop section appears only when the leg has more than one stop; 0 or 1 hides it.
            this
                .WhenAnyValue(vm => vm.ViewModel.TotalStops)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Select(c => c > 1)
                .BindTo(this, v => v.stopContainer.IsVisible)
                .DisposeWith(eventSubscriptions);
            
            this
                .WhenAnyValue(vm => vm.ViewModel.IsStopListExpanded)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.stopList.IsVisible)
                .DisposeWith(eventSubscriptions);

            this
                .WhenAnyValue(vm => vm.ViewModel.StopList)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.stopList.ItemsSource)
                .DisposeWith(eventSubscriptions);
            
            // Expanding the list rotates the icon to 180 degrees and collapsing returns it to 0,
            // driven by the same flag that shows the list above.
            this
                .WhenAnyValue(vm => vm.ViewModel.IsStopListExpanded)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Select(c => c ? 180 : 0)
                .BindTo(this, v => v.stopExpandableIcon.Rotation)
                .DisposeWith(eventSubscriptions);
            
            this
                .WhenAnyValue(vm => vm.ViewModel.IsDestination)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.destinationLabel.IsVisible)
                .DisposeWith(eventSubscriptions);
            
            // BindCommand wires the disruption button to SeverityAlertCommand on the ViewModel
            // instance passed here.
            this
                .BindCommand(ViewModel, vm => vm.SeverityAlertCommand, v => v.disruptionButton)
                .DisposeWith(eventSubscriptions);
            
            this.WhenAnyValue(vm => vm.ViewModel.IsSameVehicleContinuation)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.serviceContinuationButton.IsVisible)
                .DisposeWith(eventSubscriptions);
            
            this.WhenAnyValue(vm => vm.ViewModel.RouteCode, vm => vm.ViewModel.SameVehicleContinuationNextRouteCode)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Select(x => !string.IsNullOrEmpty(x.Item2) ? $"Stay on the vehicle. The {x.Item1} service continues as {x.Item2}." : "")
                .BindTo(this, v => v.serviceContinuationButton.Text)
                .DisposeWith(eventSubscriptions);
        }

        protected override void Dispose(bool disposing)
        {
            // The base class disposes first, and the handler removal below runs only for an
            // explicit dispose, not a finalizer path.
            base.Dispose(disposing);
            if(disposing)
            {
                // Removing each handler drops the delegate that points back to this view, so these
                // controls no longer reference it through their events.
                dotCanvas.PaintSurface -= OnPaintingVehicleLine;
                legContainer.SizeChanged -= OnMainContainerSizeChanged;
                disruptionButton.SingleTap -= OnDisruptionInformationTapped;
                // The disruption button and tap gesture fields are cleared after their handlers
                // are removed, so later code in this class must not use them.
                disruptionButton = null;
                stopTapGesture.Tapped -= OnStopContainerTapped;
                stopTapGesture = null;
            }
        }
    }
}
