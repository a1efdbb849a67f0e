/*
 * Renders one leg of a journey option, switching between a walking presentation and a
 * transit-route presentation and keeping labels, icons and accessibility flags in step with the
 * view model. The constructor inflates the XAML and then wires the reactive subscriptions. Each
 * subscription is observed on the main thread and is registered in the shared EventSubscriptions
 * container from the base view. Icons built from several inputs, including dark mode, are rebuilt
 * when any one of those inputs changes.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Plan;
using ReactiveUI.XamForms;
using WelvoTec.CALDAREL.API.Client.Models;
using ReactiveUI;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using System.Reactive.Concurrency;
using System.Reactive.Threading.Tasks;
using System.Reactive.Subjects;
using WelvoTec.WelneNor.CrossPlatform.Converters;
using WelvoTec.WelneNor.CrossPlatform.i18n;

namespace WelvoTec.WelneNor.CrossPlatform.Pages.Plan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlanJourneyOptionLegView : BaseRxContentView<PlanJourneyOptionLegViewModel>
    {
        public PlanJourneyOptionLegView()
        {
            InitializeComponent();
            // Subscriptions must be set up after InitializeComponent because they use the named
            // XAML elements, which are not assigned until the markup is loaded.
            SetupSubscriptions(EventSubscriptions);
        }

        void SetupSubscriptions(CompositeDisposable eventSubscriptions)
        {
            this.WhenAnyValue(vm => vm.ViewModel.VehicleType)
               .ObserveOn(RxApp.MainThreadScheduler)
               .Subscribe(x =>
                {
                        // Walk legs show the walking icon and distance and hide the route
                        // container, route icon, route name and disruption icon. Every other
                        // vehicle type does the reverse. Accessibility tree membership is toggled
                        // together with visibility, so assistive tools see only the branch that is
                        // shown.
                        if (x == VehicleType.Walk)
                        {
                            walkingIcon.IsVisible = true;
                            walkingDistanceLabel.IsVisible = true;
                            walkingIcon.SetAutomationPropertiesIsInAccessibleTree(true);
                            routeContainer.IsVisible = false;
                            routeLayout.SetAutomationPropertiesIsInAccessibleTree(false);
                            routeTypeIcon.IsVisible = false;
                            routeNameLabel.IsVisible = false;
                serviceDisruptionIcon.IsVisible = false;
                        }
                        else
                        {
                            walkingIcon.IsVisible = false;
                            walkingDistanceLabel.IsVisible = false;
                            walkingIcon.SetAutomationPropertiesIsInAccessibleTree(false);
                            routeContainer.IsVisible = true;
                            routeLayout.SetAutomationPropertiesIsInAccessibleTree(true);
                            routeTypeIcon.IsVisible = true;
                            routeNameLabel.IsVisible = true;
                serviceDisruptionIcon.IsVisible = true;
                }
                })
                .DisposeWith(eventSubscriptions);

            // Appends a metre suffix with no space, so 250 becomes "250m".
            this.WhenAnyValue(vm => vm.ViewModel.DistanceMetres)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Select(x => $"{x}m")
                .BindTo(this, v => v.walkingDistanceLabel.Text)
                .DisposeWith(eventSubscriptions);

            // Null or empty route codes are filtered out, so the label keeps its previous text
            // instead of being cleared.
            this.WhenAnyValue(vm => vm.ViewModel.RouteCode)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Where(x => !string.IsNullOrEmpty(x))
                .BindTo(this, v => v.routeNameLabel.Text)
                .DisposeWith(eventSubscriptions);

            // Combining four properties means the route icon is rebuilt whenever the vehicle type,
            // colour, code or dark mode changes.
            this.WhenAnyValue(vm => vm.ViewModel.VehicleType, vm => vm.ViewModel.RouteHexColor, vm => vm.ViewModel.RouteCode, vm => vm.ViewModel.IsDarkMode)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Select(x => x.Item1.ToFileImageSource(x.Item2, x.Item3, x.Item4))
                .BindTo(this, v => v.routeTypeIcon.Source)
                .DisposeWith(eventSubscriptions);

            // The separator arrow is hidden only on the destination leg.
            this.WhenAnyValue(vm => vm.ViewModel.IsDestination)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Select(x => !x)
                .BindTo(this, v => v.separatorArrow.IsVisible)
                .DisposeWith(eventSubscriptions);

            // Severity and theme together choose the disruption icon, so switching to dark mode
            // also swaps that icon.
            this.WhenAnyValue(vm => vm.ViewModel.ServiceNoticeSeverity, vm => vm.ViewModel.IsDarkMode)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Select(x => SeverityToImageConverter.GetServiceDisruptionIcon(x.Item1, x.Item2))
                .BindTo(this, v => v.serviceDisruptionIcon.Source)
                .DisposeWith(eventSubscriptions);
        }
    }
}
