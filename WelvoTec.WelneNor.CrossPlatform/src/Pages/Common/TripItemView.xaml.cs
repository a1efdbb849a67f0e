/*
 * Renders one row of a trip's stop list, keeping its look in step with a TripItemViewModel.
 * Reactive subscriptions drive the boarding label, the alarm icon, the row background and the
 * platform text colour. They live in EventSubscriptions and are torn down and rebuilt whenever the
 * binding context changes. A SkiaSharp paint handler draws the row's section of the route line
 * with a circular stop marker.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using ReactiveUI;
using WelvoTec.CALDAREL.API.Client.Models;
using WelvoTec.WelneNor.CrossPlatform.Themes;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Timetable;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SkiaSharp;
using SkiaSharp.Views.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Pages.Common {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TripItemView : BaseRxContentView<TripItemViewModel> {
		private const double SHADED_OPACITY = 0.25;

		public TripItemView() {
			InitializeComponent();
			SetupSubscriptions(EventSubscriptions);
		}

		protected override void OnBindingContextChanged() {
			base.OnBindingContextChanged();

			// Clearing disposes the previous view model's subscriptions, so a recycled row no
			// longer reacts to its old item before it binds to the new one.
			EventSubscriptions.Clear();
			ViewModel = BindingContext as TripItemViewModel;
			if (ViewModel != null) SetupSubscriptions(EventSubscriptions);
		}

		void SetupSubscriptions(CompositeDisposable eventSubscriptions) {
			// The label is visible only when the stop's boarding kind is NotOnPattern.
			this.WhenAnyValue(vm => vm.ViewModel.CanBoardDebark).ObserveOn(RxApp.MainThreadScheduler)
				.Select((DepartureBoardingKind c) => c == DepartureBoardingKind.NotOnPattern)
				.BindTo(this, v => v.canBoardDebarkLabel.IsVisible)
				.DisposeWith(eventSubscriptions);

			this.WhenAnyValue(vm => vm.ViewModel.HasAlarm).ObserveOn(RxApp.MainThreadScheduler)
				.DistinctUntilChanged()
				.Subscribe(hasAlarm => {
				// On iOS the icon keeps its source and is hidden with IsVisible. Elsewhere it
				// stays visible, and its source becomes transparent.png when there is no alarm.
				// The icon variant uses IsDarkMode as it was when HasAlarm last changed.
				if (Device.RuntimePlatform == Device.iOS) {
					alertImage.Source = ViewModel.IsDarkMode ? "ico_alarm_dark.png" : "ico_alarm_light.png";
					alertImage.IsVisible = hasAlarm;
				} else {
						if (hasAlarm) alertImage.Source = ViewModel.IsDarkMode ? "ico_alarm_dark.png" : "ico_alarm_light.png";
							else alertImage.Source = "transparent.png";
				}
			}).DisposeWith(eventSubscriptions);

			// The tuple holds Item1 = IsDarkMode, Item2 = IsCurrent, Item3 = IsRealTime and Item4
			// = PlatformChanged. For example, a current real-time row in dark mode gets
			// dark-background-card, and a changed platform takes the button colour.
			this.WhenAnyValue(v => v.ViewModel.IsDarkMode, v => v.ViewModel.IsCurrent, v => v.ViewModel.IsRealTime, v => v.ViewModel.PlatformChanged).ObserveOn(RxApp.MainThreadScheduler)
				.DistinctUntilChanged().Subscribe(x => {
					if (x.Item2 && x.Item3)
						if (x.Item1) BackgroundColor = (Color)Colors.Instance["dark-background-card"]; else BackgroundColor = (Color)Colors.Instance["light-background-alt"];
					else
						if (x.Item1) BackgroundColor = (Color)Colors.Instance["dark-background"]; else BackgroundColor = (Color)Colors.Instance["light-background"];

					if (x.Item4)
						if (x.Item1) platformLabel.TextColor = (Color)Colors.Instance["dark-button"]; else platformLabel.TextColor = (Color)Colors.Instance["light-button"];
					else
						if (x.Item1) platformLabel.TextColor = (Color)Colors.Instance["dark-text"]; else platformLabel.TextColor = (Color)Colors.Instance["light-text"];
				}).DisposeWith(eventSubscriptions);
		}

		void OnPaintingLine(object sender, SKPaintSurfaceEventArgs e) {
			try {
				SKImageInfo info = e.Info;
				SKCanvas canvas = e.Surface.Canvas;

				SKColor backgroundColor;
				// For a current real-time stop the marker is filled solid. Otherwise it is filled
				// with the page background, so it reads as a hollow ring.
				if (ViewModel.IsCurrent && ViewModel.IsRealTime) {
					if (ViewModel.IsDarkMode) backgroundColor = ((Color)Colors.Instance["dark-text"]).ToSKColor(); else backgroundColor = ((Color)Colors.Instance["brand-navy"]).ToSKColor();
				} else if (ViewModel.IsDarkMode) backgroundColor = ((Color)Colors.Instance["dark-background"]).ToSKColor(); else backgroundColor = ((Color)Colors.Instance["light-background"]).ToSKColor();

				SKPaint paintLine = new SKPaint { Style = SKPaintStyle.Stroke, Color = ViewModel.IsDarkMode ? ((Color)Colors.Instance["dark-text"]).ToSKColor() : ((Color)Colors.Instance["light-text-alt"]).ToSKColor(), IsAntialias = true, StrokeCap = SKStrokeCap.Round, StrokeWidth = 2 };
				SKPaint paintInnerCircle = new SKPaint { Style = SKPaintStyle.Fill, Color = backgroundColor, IsAntialias = true, StrokeCap = SKStrokeCap.Round };
				SKPaint paintOuterCircle = new SKPaint { Style = SKPaintStyle.Stroke, Color = ViewModel.IsDarkMode ? ((Color)Colors.Instance["dark-text"]).ToSKColor() : ((Color)Colors.Instance["brand-navy"]).ToSKColor(), IsAntialias = true, StrokeCap = SKStrokeCap.Round, StrokeWidth = 4 };

				const int radius = 15;

				canvas.Clear();
				// The line runs the full height, except that it starts at the centre for the first
				// stop and ends there for the last. With height 100 on the first row, it runs from
				// y = 50 to y = 100.
				canvas.DrawLine(info.Width / 2, ViewModel.IsFirst ? info.Height / 2 : 0, info.Width / 2, ViewModel.IsLast ? info.Height / 2 : info.Height, paintLine);

				// The fill is drawn before the outline so it hides the line behind the marker
				// while the 4-pixel stroke stays on top.
				canvas.DrawCircle(info.Width / 2, info.Height / 2, radius, paintInnerCircle);
				canvas.DrawCircle(info.Width / 2, info.Height / 2, radius, paintOuterCircle);

				canvas.Flush();

				paintLine.Dispose();
				paintInnerCircle.Dispose();
				paintOuterCircle.Dispose();
				canvas.Dispose();
			} catch (Exception) { }
		}
	}
}
