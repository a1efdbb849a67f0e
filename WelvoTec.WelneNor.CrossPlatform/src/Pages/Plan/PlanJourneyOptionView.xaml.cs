/*
 * Shows one journey option by binding its view model's legs to a repeater and its start time, end
 * time and duration to three labels as formatted text. Each binding watches one view model
 * property, switches to the main thread before touching a control, and is added to the
 * subscription set given by the constructor.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Humanizer;
using ReactiveUI;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Plan;

namespace WelvoTec.WelneNor.CrossPlatform.Pages.Plan
{
    public partial class PlanJourneyOptionView : BaseRxContentView<PlanJourneyOptionViewModel>
    {
        public PlanJourneyOptionView()
        {
            InitializeComponent();
            // Runs after InitializeComponent because the bindings write to named controls created
            // there.
            SetupSubscriptions(EventSubscriptions);
        }

        void SetupSubscriptions(CompositeDisposable eventSubscriptions)
        {
            this.WhenAnyValue(vm => vm.ViewModel.Legs)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.legsRepeater.ItemsSource)
                .DisposeWith(eventSubscriptions);
        
            this.WhenAnyValue(vm => vm.ViewModel.StartTime)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Select(x => GetDateTimeString(x))
                .BindTo(this, v => v.startTimeLabel.Text)
                .DisposeWith(eventSubscriptions);

            this.WhenAnyValue(vm => vm.ViewModel.EndTime)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Select(x => GetDateTimeString(x))
                .BindTo(this, v => v.endTimeLabel.Text)
                .DisposeWith(eventSubscriptions);

            this.WhenAnyValue(vm => vm.ViewModel.Duration)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Select(x => GetTotalTimeString(x))
                .BindTo(this, v => v.totalTimeLabel.Text)
                .DisposeWith(eventSubscriptions);
        }

        /// <summary>
        /// Lowercases the culture's short time and strips spaces, so "3:45 PM" becomes "3:45pm".
        /// </summary>
        string GetDateTimeString(DateTime time) =>
            time.ToShortTimeString().ToLower().Replace(" ", string.Empty) ?? string.Empty;

        /// <summary>
        /// Humanizes from weeks down to minutes, so seconds are dropped, then removes commas and
        /// shortens words: "1 hour, 30 minutes" becomes "1 hr 30 min", while "2 hours" becomes "2
        /// hrs".
        /// </summary>
        string GetTotalTimeString(TimeSpan duration) =>
            duration.Humanize(5, CultureInfo.CurrentCulture, Humanizer.Localisation.TimeUnit.Week, Humanizer.Localisation.TimeUnit.Minute)
                .Replace(",", "")
                .Replace("hour", "hr")
                .Replace("minutes", "min");
    }
}
