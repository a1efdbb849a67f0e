/*
 * Binds the journey planner page's controls to its view model through ReactiveUI pipelines. The
 * constructor loads the XAML and gives the two repeaters their item templates. SetupSubscriptions,
 * handed a CompositeDisposable by the base page, then drives control text, visibility and
 * accessibility from view-model properties and binds buttons to commands. Every pipeline switches
 * to the main-thread scheduler before touching controls and is registered with that same
 * disposable, so disposing it removes all bindings together. SetupAccessibility runs last and adds
 * spoken descriptions for the origin and destination buttons.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WelvoTec.WelneNor.CrossPlatform.Controls;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Plan;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.Data.Models;
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform.Pages.Plan
{
    public partial class PlanJourneyPage : BaseRxContentPage<PlanJourneyViewModel>
    {
        public PlanJourneyPage()
        {
            // The named controls used below, including both repeaters, are assigned by this call,
            // so the templates can only be set after it.
            InitializeComponent();
            resultsRepeater.ItemTemplate = CreatePlanJourneyOptionTemplate();
            recentlyViewedRepeater.ItemTemplate = CreateRecentlyViewedTemplate();
        }

        protected override void SetupSubscriptions(CompositeDisposable eventSubscriptions)
        {
            // The explicit plan button is shown only while voice-over is enabled.
            this.WhenAnyValue(vm => vm.ViewModel.IsVoiceOverEnabled)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(x =>
                {
                    planButton.IsVisible = x;
                })
                .DisposeWith(eventSubscriptions);

            // Location and location-service flag are observed as a pair, so the label is rebuilt
            // when either one changes. DistinctUntilChanged drops an emission that repeats the
            // same pair.
            this.WhenAnyValue(x => x.ViewModel.FromLocation, x => x.ViewModel.IsLocationServiceEnabled)
                .DistinctUntilChanged()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(x =>
                {
                    fromButton.Text = GetFromToLocationText(x.Item1, Strings.JourneyPlanner_FromLocation_Placeholder_Title, x.Item2);
                    fromButtonFavourite.IsVisible = GetFromToFavouriteVisibility(x.Item1);
                })
                .DisposeWith(eventSubscriptions);

            this.WhenAnyValue(x => x.ViewModel.ToLocation, x => x.ViewModel.IsLocationServiceEnabled)
                .DistinctUntilChanged()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(x =>
                {
                    toButton.Text = GetFromToLocationText(x.Item1, Strings.JourneyPlanner_ToLocation_Placeholder_Title, x.Item2);
                    toButtonFavourite.IsVisible = GetFromToFavouriteVisibility(x.Item1);
                })
                .DisposeWith(eventSubscriptions);

            // The view model's display text is passed through GetTimePickerText before it reaches
            // the button label.
            this.WhenAnyValue(x => x.ViewModel.SelectedTimeOptionDisplayText)
                .DistinctUntilChanged()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Select(x => GetTimePickerText(x))
                .BindTo(this, v => v.timePickerButton.Text)
                .DisposeWith(eventSubscriptions);

            // A different Itineraries instance rebinds the repeater. Setting the same instance
            // again is filtered out by DistinctUntilChanged.
            this.WhenAnyValue(x => x.ViewModel.Itineraries)
                .DistinctUntilChanged()
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.resultsRepeater.ItemsSource)
                .DisposeWith(eventSubscriptions);

            this.BindCommand(ViewModel, vm => vm.FromAddressCommand, v => v.fromButton)
                .DisposeWith(eventSubscriptions);
            this.BindCommand(ViewModel, vm => vm.ToAddressCommand, v => v.toButton)
                .DisposeWith(eventSubscriptions);
            this.BindCommand(ViewModel, vm => vm.ShowTimePickerCommand, v => v.timePickerButton)
                .DisposeWith(eventSubscriptions);
            this.BindCommand(ViewModel, vm => vm.ShowTravelOptionsCommand, v => v.travelOptionsButton)
               .DisposeWith(eventSubscriptions);
            this.BindCommand(ViewModel, vm => vm.FlipCommand, v => v.flipButton)
               .DisposeWith(eventSubscriptions);
            this.BindCommand(ViewModel, vm => vm.PlanCommand, v => v.planButton)
               .DisposeWith(eventSubscriptions);
            // Retry reuses PlanCommand, so retrying re-runs the same planning request the plan
            // button triggers.
            this.BindCommand(ViewModel, vm => vm.PlanCommand, v => v.retryButton)
               .DisposeWith(eventSubscriptions);

            this.WhenAnyValue(vm => vm.ViewModel.Title)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.Title)
                .DisposeWith(eventSubscriptions);

            // The tuple items follow the order listed: Item1 IsLoading, Item2 IsError, Item3
            // StatusMessage, Item4 FromLocation, Item5 ToLocation, Item6 Itineraries and Item7
            // RecentlyViewed. A change to any of them reruns the whole layout decision below.
            this.WhenAnyValue(x => x.ViewModel.IsLoading, x => x.ViewModel.IsError, x => x.ViewModel.StatusMessage, x => x.ViewModel.FromLocation, x => x.ViewModel.ToLocation, x => x.ViewModel.Itineraries, x => x.ViewModel.RecentlyViewed)
                .DistinctUntilChanged()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(x =>
                {
                    loadingIndicator.IsRunning = x.Item1;
                    retryButton.IsVisible = x.Item2;
                    statusMessageLabel.Text = x.Item3;
                    var metaContainerVisibility = GetMetaContainerVisibility(x.Item1, x.Item2, x.Item3);
                    var resultsRepeaterVisibility = GetResultsRepeaterVisibility(x.Item1, x.Item2, x.Item3, x.Item4, x.Item5, x.Item6);
                    metaContainer.IsVisible = metaContainerVisibility;
                    resultsScroll.IsVisible = resultsRepeaterVisibility;
                    // Recently viewed acts as a fallback. For example, if neither the status
                    // container nor the results are visible and RecentlyViewed has two entries, it
                    // is shown. A null or empty list keeps it hidden.
                    recentlyViewedLayout.IsVisible =
                        !metaContainerVisibility
                        && !resultsRepeaterVisibility
                        && !x.Item7.IsNullOrEmpty();

                    // Exactly one of the two clear buttons can be visible when results show,
                    // chosen by the page's IsVoiceOverEnabled.
                    clearResultsButton.IsVisible = resultsRepeaterVisibility && !IsVoiceOverEnabled;
                    clearResultsButtonVoiceover.IsVisible = resultsRepeaterVisibility && IsVoiceOverEnabled;

                    // Help text is chosen in precedence order: a loading message first, then a
                    // route naming both location titles, otherwise a prompt to pick both ends.
                    // With voice-over off, the plan button is removed from the accessible tree
                    // instead.
                    if (ViewModel.IsVoiceOverEnabled)
                    {
                        if (x.Item1)
                        {
                            planButton.SetAutomationPropertiesHelpText(Strings.TravelOption_Loading_Journey);
                        }
                        else if (x.Item4 != null && x.Item5 != null)
                        {
                            planButton.SetAutomationPropertiesHelpText($"Tap to plan your journey from {x.Item4.Title} to {x.Item5.Title}.");
                        }
                        else
                        {
                            planButton.SetAutomationPropertiesHelpText("Tap to plan your journey once you select your origin and destination.");
                        }

                        planButton.SetAutomationPropertiesName("Plan your journey.");
                        planButton.SetAutomationPropertiesIsInAccessibleTree(true);
                    }
                    else
                    {
                        planButton.SetAutomationPropertiesIsInAccessibleTree(false);
                    }
                })
                .DisposeWith(eventSubscriptions);

            this.WhenAnyValue(x => x.ViewModel.IsLoading, x => x.ViewModel.IsError, x => x.ViewModel.FromLocation, x => x.ViewModel.ToLocation, x => x.ViewModel.TravelMessage)
                .DistinctUntilChanged()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(x =>
                {
                    // Visibility and height are set separately.
                    var travelMessageVisibility = GetTravelMessageVisibility(x.Item1, x.Item2, x.Item3, x.Item4, x.Item5);
                    // Height is 40 whenever a message exists and 0 otherwise, regardless of the
                    // visibility result.
                    travelMessage.HeightRequest = x.Item5 != null ? 40 : 0;
                    travelMessage.IsVisible = travelMessageVisibility;
                })
                .DisposeWith(eventSubscriptions);

            // The banner is visible exactly when SiteAlert is non-null.
            this.WhenAnyValue(vm => vm.ViewModel.SiteAlert)
                .DistinctUntilChanged()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Select(x => x != null)
                .BindTo(this, v => v.siteAlertBannner.IsVisible, false)
                .DisposeWith(eventSubscriptions);

            // The background and grid are always toggled together so neither shows without the
            // other.
            this.WhenAnyValue(vm => vm.ViewModel.HasActiveAlerts)
                .DistinctUntilChanged()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(x =>
                {
                    activeAlertsBackground.IsVisible = x;
                    activeAlertsGrid.IsVisible = x;
                })
                .DisposeWith(eventSubscriptions);

            // This uses the same disposable, so the accessibility bindings share the page's
            // subscription lifetime.
            this.SetupAccessibility(eventSubscriptions);
        }

        void SetupAccessibility(CompositeDisposable eventSubscriptions)
        {
            // The spoken text falls back in order: an empty string for no location, then
            // Description, then Title when Description is null. For example, a location with no
            // description but the title Central is described using Central.
            this.WhenAnyValue(vm => vm.ViewModel.FromLocation)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Select(x => GetFromButtonAccessibleDescription(x == null ? "" : x.Description ?? x.Title))
                .BindAccessibilityTo(fromButton)
                .DisposeWith(eventSubscriptions);

            this.WhenAnyValue(vm => vm.ViewModel.ToLocation)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Select(x => GetToButtonAccessibleDescription(x == null ? "" : x.Description ?? x.Title))
                .BindAccessibilityTo(toButton)
                .DisposeWith(eventSubscriptions);
        }
    }
}
