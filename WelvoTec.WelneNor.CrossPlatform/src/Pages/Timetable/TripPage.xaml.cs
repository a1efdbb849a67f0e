/*
 * Binds a trip view model to this page's stop list, map and buttons. SetupSubscriptions and
 * SetupAccessibility register reactive subscriptions that all go into the passed
 * CompositeDisposable. Each subscription moves to the main thread before it touches a control. The
 * stop list scrolls once, to just before the current stop. The map recentres whenever the stop
 * pins change, and the announcer button fades while the user is on the vehicle. When VoiceOver is
 * on, a placeholder replaces the map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using ReactiveUI;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamvvm;
using WelvoTec.WelneNor.CrossPlatform.Effects;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Timetable;
using WelvoTec.WelneNor.CrossPlatform.Utility;
using WelvoTec.CALDAREL.API.Client.Models;
using ReactiveUI.XamForms;
using WelvoTec.WelneNor.Common.Utility;

namespace WelvoTec.WelneNor.CrossPlatform.Pages.Timetable
{
	public partial class TripPage : BaseRxContentPage<WelvoTec.WelneNor.CrossPlatform.ViewModels.Timetable.TripViewModel>
	{
		/// <summary>
		/// Set on the first SetInitialScroll call so that later Items updates never move the list
		/// again.
		/// </summary>
		private bool _initialScrollSet;
		/// <summary>
		/// Set by the first map pin selection; on the next selection the handler detaches itself
		/// from mapView.SelectionChanged.
		/// </summary>
		private bool _bottomSheetSet;

		/// <summary>
		/// Animation reused while UserIsOnVehicle stays true; dropped when it turns false.
		/// </summary>
		Animation _userOnVehicleAnimation;

		public TripPage()
		{
			InitializeComponent();
		}

		protected override void SetupSubscriptions(CompositeDisposable eventSubscriptions)
		{
			this.WhenAnyValue(vm => vm.ViewModel.Title).ObserveOn(RxApp.MainThreadScheduler).BindTo(this, v => v.Title).DisposeWith(eventSubscriptions);

			// Runs on every Items publication, but SetInitialScroll acts only on the first one
			// that has a current item.
			this.WhenAnyValue(x => x.ViewModel.Items)
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(x =>
				{
					var current = x.FirstOrDefault(y => y.IsCurrent);

					if (current != null)
					{
						SetInitialScroll(current);
					}
				})
				.DisposeWith(eventSubscriptions);

			// mapView
			this.WhenAnyValue(vm => vm.ViewModel.StopPins)
				.ObserveOn(RxApp.MainThreadScheduler)
				.BindTo(this, v => v.mapView.Pins)
				.DisposeWith(eventSubscriptions);

			this.WhenAnyValue(vm => vm.ViewModel.Polylines)
				.ObserveOn(RxApp.MainThreadScheduler)
				.BindTo(this, v => v.mapView.Overlays)
				.DisposeWith(eventSubscriptions);

			// Null or empty pin lists are filtered out, so recentring only runs with at least one
			// position.
			this.WhenAnyValue(x => x.ViewModel.StopPins)
				.DistinctUntilChanged()
				.ObserveOn(RxApp.MainThreadScheduler)
				.Where(x => !x.IsNullOrEmpty())
				.Subscribe(x =>
				{
					RecenterMapRegion(x);
				})
				.DisposeWith(eventSubscriptions);

			this.WhenAnyValue(x => x.ViewModel.SelectedRegion)
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(x => mapView.MoveToRegion(x, false))
				.DisposeWith(eventSubscriptions);

			// Jumps to the user only while the map is shown, and the map is hidden when VoiceOver
			// is on.
			this.WhenAnyValue(x => x.ViewModel.UserPositionLoaded)
				.DistinctUntilChanged()
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(x =>
				{
					if (mapView.IsVisible)
					{
						ViewModel.MoveToUserLocation();
					}
				}).DisposeWith(eventSubscriptions);

			// Tuple equality compares both values, so DistinctUntilChanged passes only a changed
			// pair; the user marker shows only when both are true.
			this.WhenAnyValue(x => x.ViewModel.IsVisible,
							  x => x.ViewModel.IsLocationServiceEnabled,
							  (isVisible, isLocationEnabled) => new Tuple<bool, bool>(isVisible, isLocationEnabled))
				.DistinctUntilChanged()
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(x =>
				{
					mapView.IsShowingUser = x.Item1 && x.Item2;
				}).DisposeWith(eventSubscriptions);

			this.BindCommand(ViewModel, vm => vm.MoveToUserLocationCommand, v => v.locationButton)
				.DisposeWith(eventSubscriptions);

			// The button shows only for a known, non-default position with VoiceOver off, e.g.
			// (default, false) hides it.
			this.WhenAnyValue(vm => vm.ViewModel.CurrentUserLocation,
							vm => vm.ViewModel.IsVoiceOverEnabled,
							(loc, voEnabled) => new Tuple<Position, bool>(loc, voEnabled))
				.ObserveOn(RxApp.MainThreadScheduler)
				.Select(c => c.Item1 != default(Position) && !c.Item2)
				.BindTo(this, v => v.locationButton.IsVisible)
				.DisposeWith(eventSubscriptions);

			this.BindCommand(ViewModel, vm => vm.TripAnnouncerCommand, v => v.tripAnnouncerButton)
				.DisposeWith(eventSubscriptions);

			this.WhenAnyValue(vm => vm.ViewModel.IsAnnouncing)
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(c => tripAnnouncerButton.ImageSource = GetTripAnnouncerImage(c))
				.DisposeWith(eventSubscriptions);

			// Filters on the page's own IsVisible. The spinner needs both a severity and loading:
			// a null severity while loading gives IsLoading false.
			this.WhenAnyValue(x => x.IsVisible,
							x => x.ViewModel.MaxNoticeSeverity,
							x => x.ViewModel.IsLoadingNoticeSeverity,
							(v, x, y) => new Tuple<bool, ServiceNoticeSeverity?, bool>(v, x, y))
				.ObserveOn(RxApp.MainThreadScheduler)
				.Where(x => x.Item1)
				.Subscribe(x =>
				{
					this.LogInfo("Toggling disruptionButton properties");
					disruptionButton.NoticeSeverity = x.Item2;
					disruptionButton.IsLoading = x.Item2.HasValue && x.Item3;
				})
				.DisposeWith(eventSubscriptions);

			this.BindCommand(ViewModel, vm => vm.NavigateToDisruptionDetailCommand, v => v.disruptionButton)
				.DisposeWith(eventSubscriptions);

			// A null or empty note hides the notes button.
			this.WhenAnyValue(vm => vm.ViewModel.Notes)
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(x =>
				{
					tripNotesButton.Text = x;
					tripNotesButton.IsVisible = !string.IsNullOrEmpty(x);
				}).DisposeWith(eventSubscriptions);

			this.WhenAnyValue(vm => vm.ViewModel.RealTimeDelayReason)
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(x =>
				{
					realTimeDelayButton.DelayReason = x;
				}).DisposeWith(eventSubscriptions);

			// True adds a Close toolbar item; false removes every toolbar item.
			this.WhenAnyValue(x => x.ViewModel.IsMenuEnabled)
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(x =>
				{
					SetupToolbarItems(x);
				}).DisposeWith(eventSubscriptions);

			this.WhenAnyValue(x => x.ViewModel.UserIsOnVehicle)
				.DistinctUntilChanged()
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(x =>
				{
					AnimateUserOnVehicle(x);
				}).DisposeWith(eventSubscriptions);

			SetupAccessibility(eventSubscriptions);
		}

		private void SetupAccessibility(CompositeDisposable eventSubscriptions)
		{
			// The accessibility hint names the action a tap would take: enable when not
			// announcing, disable when announcing.
			this.WhenAnyValue(x => x.ViewModel.IsAnnouncing)
				.DistinctUntilChanged()
				.ObserveOn(RxApp.MainThreadScheduler)
				.Select(x => GetTripAnnouncerAccessibleDescription(x))
				.BindAccessibilityTo(tripAnnouncerButton)
				.DisposeWith(eventSubscriptions);

			this.WhenAnyValue(x => x.ViewModel.IsVoiceOverEnabled)
				.DistinctUntilChanged()
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(v =>
				{
					mapView.IsVisible = !v;
					mapViewDisabled.IsVisible = v;
				})
				.DisposeWith(eventSubscriptions);
		}

		/// <summary>
		/// Matching on both StopId and StopOrder picks that exact occurrence of the stop. The
		/// target is one row earlier so the previous stop stays in view, e.g. index 5 scrolls to 4.
		/// Index 1 becomes 0, and index 0 or a missing item (-1) stays at or below 0, so none of
		/// these scroll. The flag is set first, so even a failed lookup uses up the single attempt.
		/// </summary>
		void SetInitialScroll(TripItemViewModel item)
		{
			if (!_initialScrollSet)
			{
				_initialScrollSet = true;
				var itemToScroll = ViewModel.Items.FirstOrDefault(x => x.StopId == item.StopId && x.Stop.StopOrder == item.Stop.StopOrder);
				var indexToScroll = ViewModel.Items.IndexOf(itemToScroll);
				indexToScroll = indexToScroll <= 0 ? indexToScroll : indexToScroll - 1;

				if (indexToScroll > 0)
				{
					// Queued onto the main thread rather than run inline.
					Device.BeginInvokeOnMainThread(() =>
					{
						departureList.ScrollTo(ViewModel.Items[indexToScroll], ScrollToPosition.Start, false);
					});
				}
			}
		}

		private void OnItemTapped(object sender, EventArgs e)
		{
			// Clearing SelectedItem after running the command lets the same row be tapped again.
			if (departureList.SelectedItem is TripItemViewModel vm)
			{
				ViewModel.ShowStopOptionsCommand.Execute(vm);
				departureList.SelectedItem = null;
			}
		}

		void SetupToolbarItems(bool isEnabled)
		{
			if (isEnabled)
			{
				var tbi = new ToolbarItem() { Text = Strings.Modal_Close_Popup };
				// The binding path resolves against the toolbar item's binding context.
				tbi.SetBinding(MenuItem.CommandProperty, "CloseCommand");
				ToolbarItems.Add(tbi);
			}
			else
			{
				ToolbarItems.Clear();
			}
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			// Only on managed disposal: the pin handler is detached and the pins are released.
			if (disposing)
			{
				mapView.SelectionChanged -= OnMapPinSelectionChanged;
				mapView.Pins = null;
			}
		}

		private ImageSource GetTripAnnouncerImage(bool isAnnouncing)
		{
			return new FileImageSource { File = isAnnouncing ? "btn_trip_announcer_on" : "btn_trip_announcer" };
		}

		private string GetTripAnnouncerAccessibleDescription(bool isAnnouncing)
		{
			return !isAnnouncing ? Strings.TripAnnouncer_AccessibilityHint_TapToEnable : Strings.TripAnnouncer_AccessibilityHint_TapToDisable;
		}

		private void OnMapPinSelectionChanged(object sender, MapEventArgs<IMapAnnotation> e)
		{
			if (_bottomSheetSet)
			{
				mapView.SelectionChanged -= OnMapPinSelectionChanged;
				return;
			}
			_bottomSheetSet = true;
		}

		void AnimateUserOnVehicle(bool toggle)
		{
			// A missing or hidden announcer button skips both starting and cancelling.
			if (tripAnnouncerButton != null && tripAnnouncerButton.IsVisible)
			{
				if (toggle)
				{
					// Runs once: fades 1→0 over the first half and 0→1 over the second, 16 ms per
					// frame for 200 ms in total.
					var animation = _userOnVehicleAnimation ?? (_userOnVehicleAnimation = new Animation());

					var fadeOut = new Animation(v => tripAnnouncerButton.Opacity = v, 1, 0,
										 Easing.CubicOut);

					var fadeIn = new Animation(v => tripAnnouncerButton.Opacity = v, 0, 1,
										Easing.CubicIn);

					animation.Add(0, 0.5, fadeOut);
					animation.Add(0.5, 1, fadeIn);
					animation.Commit(this, "AnimateUserOnVehicle", 16, (uint)TimeSpan.FromMilliseconds(200).TotalMilliseconds);

				}
				else
				{
					// Stopping the animations and dropping the cache makes the next true build a
					// fresh Animation.
					tripAnnouncerButton.CancelAnimations();
					_userOnVehicleAnimation = null;
				}
			}
		}


		void RecenterMapRegion(IEnumerable<IMapPin> pins)
		{
			// Builds the bounding region of all pin locations, then measures its diagonal from
			// top-left to bottom-right, converted from kilometres to metres.
			var region = MapRegion.FromPositions(pins.Select(x => x.Location));
			var center = region.ToCenter();
			var distance = GeoCodeCalc.CalcDistance(region.TopLeft.Latitude, region.TopLeft.Longitude,
													region.BottomRight.Latitude, region.BottomRight.Longitude,
													GeoCodeCalc.GeoCodeCalcMeasurement.Kilometers) * 1000;
			// Pads by 100 m with a 500 m floor, then halves. A 2000 m diagonal gives 1050; a
			// single pin gives 0 → 500 / 2 = 250.
			var radius = Math.Max(500, distance + 100) / 2;
			// The radius is divided by 1000 before it goes to GetBoundingBox around the centre.
			var box = GeoCodeCalc.GetBoundingBox(center.ToLatLng(), radius / 1000);
			region = new MapRegion(box.TopLeft.ToPosition(), box.BottomRight.ToPosition());

			Device.BeginInvokeOnMainThread(() =>
			{
				mapView.MoveToRegion(region, false);
			});
		}

		double GetPageHeight()
		{
			// Page height left after subtracting the disruption and delay buttons' heights.
			return Height - (disruptionButton.Height + realTimeDelayButton.Height);
		}
	}
}
