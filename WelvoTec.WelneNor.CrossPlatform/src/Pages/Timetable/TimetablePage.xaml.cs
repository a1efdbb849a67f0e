/*
 * Code-behind for a timetable page that keeps its controls in step with a reactive view model. The
 * constructor builds the markup tree, then gives the route results list its item template.
 * SetupSubscriptions turns view model properties into WhenAnyValue streams, moves each one onto
 * the main thread and writes the result to control properties. Every subscription is added to the
 * composite it is given, so disposing that composite stops them all. Several streams write to the
 * same controls, such as the map, legend, toggle button and direction tabs, so the stream that
 * emits last decides what is shown. Map selection and the visible map region flow back into the
 * view model, and buttons are bound to view model commands at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using ReactiveUI;
using ReactiveUI.XamForms;
using WelvoTec.WelneNor.CrossPlatform.Controls;
using WelvoTec.WelneNor.CrossPlatform.Converters;
using WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps;
using WelvoTec.WelneNor.CrossPlatform.Mapping;
using WelvoTec.WelneNor.CrossPlatform.Services;
using WelvoTec.WelneNor.CrossPlatform.Themes;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Timetable;
using WelvoTec.CALDAREL.API.Client.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;

namespace WelvoTec.WelneNor.CrossPlatform.Pages.Timetable
{
	public partial class TimetablePage : BaseRxContentPage<TimetableViewModel>
	{
		public TimetablePage()
		{
			InitializeComponent();
			// Must follow InitializeComponent, because that call is what assigns the named
			// routeTimetableResults field.
			routeTimetableResults.ItemTemplate = LoadDataTemplate();
		}

		/// <summary>
		/// Each pipeline below ends in DisposeWith(eventSubscriptions), so a single Dispose on the
		/// composite removes all of them.
		/// </summary>
		protected override void SetupSubscriptions(CompositeDisposable eventSubscriptions)
		{
			// Maps the alert object to a flag, so the banner shows whenever SiteAlert is non-null
			// and hides when it returns to null.
			this.WhenAnyValue(x => x.ViewModel.SiteAlert)
				.DistinctUntilChanged()
				.ObserveOn(RxApp.MainThreadScheduler)
				.Select(x => x != null)
				.BindTo(this, v => v.siteAlertBannner.IsVisible, false)
				.DisposeWith(eventSubscriptions);

			// Reruns when the selection or the theme changes, because the vehicle type icon
			// depends on both values.
			this.WhenAnyValue(x => x.ViewModel.SelectedTimetableFor, x => x.ViewModel.IsDarkMode)
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(x =>
				{
					// With nothing selected, the button shows a placeholder title and narrow
					// padding, with no icon and no favourite button or separator.
					if (x.Item1 == null)
					{
						timetableForButton.Text = Strings.TimetablePage_EmptyRouteLineStopStation_Title;
					}
					else if (!string.IsNullOrEmpty(x.Item1.Description))
					{
						// Only the text after the last comma is dropped, so "Main Rd, Stop 4,
						// North" becomes "Main Rd, Stop 4".
						if (x.Item1.Description.Contains(','))
						{
							timetableForButton.Text = x.Item1.Description.Substring(0, x.Item1.Description.LastIndexOf(','));
						}
						else
						{
							timetableForButton.Text = x.Item1.Description;
						}
					}
					else if (x.Item1.Title.Contains(','))
					{
						timetableForButton.Text = x.Item1.Title.Substring(0, x.Item1.Title.LastIndexOf(','));
					}
					else
					{
						timetableForButton.Text = x.Item1.Title;
					}
					// Padding is 10 when nothing is selected, otherwise 35 on iOS and 30 on other
					// platforms.
					timetableForButton.Padding = x.Item1 == null ? new Thickness(10, 0) : Device.RuntimePlatform == Device.iOS ? new Thickness(35, 0) : new Thickness(30, 0);
					timetableTypeIcon.Source = x.Item1 == null ? null : VehicleTypeImageConverter.Convert(x.Item1.VehicleType, x.Item2);
					favouriteTimetableButton.IsVisible = x.Item1 != null;
					if (favouriteTimetableButton.IsVisible)
					{
						favouriteTimetableButton.IsFavourite = !favouriteTimetableButton.IsFavourite; // making sure it renders
						// The second flip restores the starting value, so the net state is
						// unchanged but the property is set twice.
						favouriteTimetableButton.IsFavourite = !favouriteTimetableButton.IsFavourite;
					}
					// The separator always matches the favourite button's visibility.
					favouriteButtonSeparator.IsVisible = x.Item1 != null;
				})
				.DisposeWith(eventSubscriptions);

			// All five platform controls share HasPlatforms as their visibility. The picker is
			// refilled on every emission, including a change of SelectedPlatform alone.
			this.WhenAnyValue(x => x.ViewModel.HasPlatforms, x => x.ViewModel.SelectedPlatform)
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(x =>
				{
					platformGrid.IsVisible = x.Item1;
					platformVerticalLine.IsVisible = x.Item1;
					platformHorizontalLine.IsVisible = x.Item1;
					platformButton.IsVisible = x.Item1;
					platformPicker.IsVisible = x.Item1;

					if (x.Item1) // this should be true if HasPlatforms is true
					{
						platformPicker.ItemsSource = ViewModel.AllPlatforms;
						if (ViewModel.AllPlatforms != null && ViewModel.AllPlatforms.Any())
						{
							// Keeps the selected platform when the list holds it and otherwise
							// falls back to the first entry. For example, a selection of "3" with
							// platforms ["1","2"] selects "1".
							if (!string.IsNullOrEmpty(x.Item2) && ViewModel.AllPlatforms.Contains(x.Item2))
							{
								platformPicker.SelectedItem = ViewModel.AllPlatforms.First(y => y == x.Item2);
							}
							else
							{
								platformPicker.SelectedItem = ViewModel.AllPlatforms.First();
							}
							// The button's accessibility name mirrors the picker's chosen item.
							// When AllPlatforms is null or empty, neither the selection nor the
							// name is touched.
							platformButton.SetAutomationPropertiesName(platformPicker.SelectedItem.ToString());
						}
					}
				})
				.DisposeWith(eventSubscriptions);

			// Writes the same IsFavourite property that the selection handler flips twice above.
			this.OneWayBind(ViewModel, vm => vm.SelectedTimetableIsFavourite, v => v.favouriteTimetableButton.IsFavourite)
				.DisposeWith(eventSubscriptions);

			this.WhenAnyValue(x => x.ViewModel.SelectedTimeOptionDisplayText)
				.DistinctUntilChanged()
				.ObserveOn(RxApp.MainThreadScheduler)
				.BindTo(this, v => v.timePickerButton.Text)
				.DisposeWith(eventSubscriptions);

			// The theme word prefixes both the colour keys and the image names. For example, dark
			// mode with favourites only gives "dark-text" and "ico_favourite_dark", while light
			// mode showing all gives "light-background" and "ico_favourite_off_light".
			this.WhenAnyValue(x => x.ViewModel.DisplayFavouritesOnly, x => x.ViewModel.IsDarkMode)
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(x =>
				{
					var theme = x.Item2 ? "dark" : "light";
					// Exactly one of the two toggles is visible at a time.
					favouritesAllToggle.IsVisible = !x.Item1;
					favouritesAllLabel.TextColor = x.Item1 ? (Color)Colors.Instance[theme + "-text"] : (Color)Colors.Instance[theme + "-background"];
					favouritesOnlyToggle.IsVisible = x.Item1;
					favouritesIcon.Source = x.Item1 ? "ico_favourite_" + theme : "ico_favourite_off_" + theme;
					if (x.Item1)
					{
						// The accessibility name states the current mode, and the help text states
						// what a tap switches to.
						favouritesButton.SetAutomationPropertiesName("Showing favourites only. Button.");
						favouritesButton.SetAutomationPropertiesHelpText("Tap to show all routes and stops.");
					}
					else
					{
						favouritesButton.SetAutomationPropertiesName("Showing all routes and stops. Button.");
						favouritesButton.SetAutomationPropertiesHelpText("Tap to show favourites only.");
					}
				})
				.DisposeWith(eventSubscriptions);

			// adjust layout if notices/notes exist
			this.WhenAnyValue(vm => vm.ViewModel.Trip1NoticeSeverity, vm => vm.ViewModel.Trip1HasNotes, vm => vm.ViewModel.Trip2NoticeSeverity, vm => vm.ViewModel.Trip2HasNotes, vm => vm.ViewModel.Trip3NoticeSeverity, vm => vm.ViewModel.Trip3HasNotes, vm => vm.ViewModel.Trip1Destination)
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(x =>
				{
					// divide by 9 is used as a way to estimate the number of lines in the destination label
					var multiplier = x.Item7 == null ? 1 : x.Item7.Length / 9 + 1;
					// Gets 32 when any of the three trips has a notice severity or notes.
					int extraHeight = 0;

					if (x.Item1 != null || x.Item2 || x.Item3 != null || x.Item4 || x.Item5 != null || x.Item6)
					{
						extraHeight = 32;
					}

					// All three trip names take their height from Trip1Destination alone. A
					// 20-character destination gives 20 / 9 + 1 = 3 lines, so 60; a null
					// destination gives 20.
					trip1Name.HeightRequest = multiplier * 20;
					trip2Name.HeightRequest = multiplier * 20;
					trip3Name.HeightRequest = multiplier * 20;
					// Never below 50. A multiplier of 3 with a notice gives Max(50, 60 + 32) = 92,
					// and a multiplier of 1 with nothing extra gives Max(50, 20) = 50.
					stopsHeader.HeightRequest = Math.Max(50, (multiplier * 20) + extraHeight);

					// The notice icon is converted from the severity only when a severity is
					// present. Each trip's extra header shows when that trip has a notice, notes
					// or both.
					if (x.Item1 != null)
					{
						trip1Notices.Source = SeverityToImageConverter.Convert(x.Item1);
						trip1Notices.IsVisible = true;
					}
					else
					{
						trip1Notices.IsVisible = false;
					}
					trip1Notes.IsVisible = x.Item2;
					trip1ExtraHeader.IsVisible = x.Item1 != null || x.Item2;

					if (x.Item3 != null)
					{
						trip2Notices.Source = SeverityToImageConverter.Convert(x.Item3);
						trip2Notices.IsVisible = true;
					}
					else
					{
						trip2Notices.IsVisible = false;
					}
					trip2Notes.IsVisible = x.Item4;
					trip2ExtraHeader.IsVisible = x.Item3 != null || x.Item4;

					if (x.Item5 != null)
					{
						trip3Notices.Source = SeverityToImageConverter.Convert(x.Item5);
						trip3Notices.IsVisible = true;
					}
					else
					{
						trip3Notices.IsVisible = false;
					}
					trip3Notes.IsVisible = x.Item6;
					trip3ExtraHeader.IsVisible = x.Item5 != null || x.Item6;

					// Asks the header to lay out again now that its height and child visibility
					// have changed.
					stopsHeader.ForceLayout();
				})
				.DisposeWith(eventSubscriptions);

			this.WhenAnyValue(vm => vm.ViewModel.IsLoading)
				.ObserveOn(RxApp.MainThreadScheduler)
				.BindTo(this, v => v.loadingIndicator.IsRunning)
				.DisposeWith(eventSubscriptions);

			this.WhenAnyValue(vm => vm.ViewModel.StatusMessage)
				.ObserveOn(RxApp.MainThreadScheduler)
				.BindTo(this, v => v.statusMessageLabel.Text)
				.DisposeWith(eventSubscriptions);

			// Retry is offered only for an error once loading has finished.
			this.WhenAnyValue(vm => vm.ViewModel.IsError, vm => vm.ViewModel.IsLoading)
				.ObserveOn(RxApp.MainThreadScheduler)
				.Select(x => x.Item1 && !x.Item2)
				.BindTo(this, v => v.retryButton.IsVisible)
				.DisposeWith(eventSubscriptions);

			// DistinctUntilChanged works on the whole tuple, so the helper runs again whenever
			// either value changes.
			this.WhenAnyValue(x => x.ViewModel.IsLoading, x => x.ViewModel.StatusMessage)
				.DistinctUntilChanged()
				.ObserveOn(RxApp.MainThreadScheduler)
				.Select(x => GetMetadataVisibility(x.Item1, x.Item2))
				.BindTo(this, v => v.metadataContainer.IsVisible)
				.DisposeWith(eventSubscriptions);

			// A direction counts as present unless it is TravelDirection.NotApplicable.
			// DisplayDefaultDirection chooses which tab gets the header colour as its background,
			// with the background colour as its text.
			this.WhenAnyValue(x => x.ViewModel.DirectionOne, x => x.ViewModel.DirectionTwo, x => x.ViewModel.DirectionOneDescription, x => x.ViewModel.DirectionTwoDescription, x => x.ViewModel.DisplayDefaultDirection, x => x.ViewModel.IsDarkMode)
				.DistinctUntilChanged()
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(x =>
				{
					var displayDefaultDirection = x.Item5;
					var hasDirectionOne = x.Item1 != TravelDirection.NotApplicable;
					var hasDirectionTwo = x.Item2 != TravelDirection.NotApplicable;

					directionOneTab.IsVisible = hasDirectionOne;
					directionOneButton.IsVisible = hasDirectionOne;
					directionTwoTab.IsVisible = hasDirectionTwo;
					directionTwoButton.IsVisible = hasDirectionTwo;

					if (hasDirectionOne)
					{
						// Default mode highlights direction one. On iOS, the highlighted tab is
						// named "Showing ..." and the other tab "Tap to show trips ...".
						if (displayDefaultDirection)
						{
							directionOneBackground.Color = x.Item6 ? (Color)Colors.Instance["dark-header"] : (Color)Colors.Instance["light-header"];
							directionOneButton.Text = x.Item3;
							directionOneButton.TextColor = x.Item6 ? (Color)Colors.Instance["dark-background"] : (Color)Colors.Instance["light-background"];
							if (Device.RuntimePlatform == Device.iOS)
							{
								directionOneButton.SetAutomationPropertiesName("Showing " + ViewModel.DirectionOneDescription);
							}

							// In default mode, direction two is styled only if it exists. The
							// reversed branch below styles it without that check.
							if (hasDirectionTwo)
							{
								directionTwoBackground.Color = x.Item6 ? (Color)Colors.Instance["dark-background"] : (Color)Colors.Instance["light-background"];
								directionTwoButton.Text = x.Item4;
								directionTwoButton.TextColor = x.Item6 ? (Color)Colors.Instance["dark-header"] : (Color)Colors.Instance["light-header"];
								if (Device.RuntimePlatform == Device.iOS)
								{
									directionTwoButton.SetAutomationPropertiesName("Tap to show trips " + ViewModel.DirectionTwoDescription);
								}
							}
						}
						else // reverse the colour
						{
							directionOneBackground.Color = x.Item6 ? (Color)Colors.Instance["dark-background"] : (Color)Colors.Instance["light-background"];
							directionOneButton.Text = x.Item3;
							directionOneButton.TextColor = x.Item6 ? (Color)Colors.Instance["dark-header"] : (Color)Colors.Instance["light-header"];
							if (Device.RuntimePlatform == Device.iOS)
							{
								directionOneButton.SetAutomationPropertiesName("Tap to show trips " + ViewModel.DirectionOneDescription);
							}

							directionTwoBackground.Color = x.Item6 ? (Color)Colors.Instance["dark-header"] : (Color)Colors.Instance["light-header"];
							directionTwoButton.Text = x.Item4;
							directionTwoButton.TextColor = x.Item6 ? (Color)Colors.Instance["dark-background"] : (Color)Colors.Instance["light-background"];
							if (Device.RuntimePlatform == Device.iOS)
							{
								directionTwoButton.SetAutomationPropertiesName("Showing " + ViewModel.DirectionTwoDescription);
							}
						}

						// Any direction-one timetable hides the map legend, map toggle and stop
						// background. These are the same controls that the map subscription
						// further down can show again.
						directionBottomLine.IsVisible = true;
						realTimeLegend.IsVisible = false;
						toggleMapButton.IsVisible = false;
						toggleMapIcon.IsVisible = false;
						stopTimetableBackground.IsVisible = false;
					}
					else
					{
						// With no direction one, both tabs and the bottom line are hidden,
						// whatever DirectionTwo holds.
						directionBottomLine.IsVisible = false;
						directionOneTab.IsVisible = false;
						directionTwoTab.IsVisible = false;
					}
				})
				.DisposeWith(eventSubscriptions);

			this.WhenAnyValue(x => x.ViewModel.IsLoading, x => x.ViewModel.StatusMessage, x => x.ViewModel.SelectedTimetableFor, x => x.ViewModel.DisplayGridRows, x => x.ViewModel.PreviousPageStartUtc,
				x => x.ViewModel.NextPageStartUtc, x => x.ViewModel.DisplayCards)
				.DistinctUntilChanged()
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(x =>
				{
					// The route and stop layouts are chosen by separate helpers. The route helper
					// uses the grid rows and the stop helper uses DisplayCards.
					var routeTimetable = GetRouteTimetableVisibility(x.Item1, x.Item2, x.Item3, x.Item4);
					var stopTimetable = GetStopTimetableVisibility(x.Item1, x.Item2, x.Item3, x.Item7);

					earlierLaterSpacer.IsVisible = routeTimetable;
					// The earlier and later buttons need all of these: not loading, a selection, a
					// previous (or next) page start, a selection of type TimetableEntry, and
					// either the favourites filter off or at least one grid row. Each icon uses
					// the same test as its button.
					earlierButton.IsVisible = !x.Item1 && x.Item3 != null && x.Item5 != null && ViewModel.SelectedTimetableFor.SearchResultType == SearchResultType.TimetableEntry && (!ViewModel.DisplayFavouritesOnly || !x.Item4.IsNullOrEmpty());
					earlierButtonIcon.IsVisible = !x.Item1 && x.Item3 != null && x.Item5 != null && ViewModel.SelectedTimetableFor.SearchResultType == SearchResultType.TimetableEntry && (!ViewModel.DisplayFavouritesOnly || !x.Item4.IsNullOrEmpty());
					laterButton.IsVisible = !x.Item1 && x.Item3 != null && x.Item6 != null && ViewModel.SelectedTimetableFor.SearchResultType == SearchResultType.TimetableEntry && (!ViewModel.DisplayFavouritesOnly || !x.Item4.IsNullOrEmpty());
					laterButtonIcon.IsVisible = !x.Item1 && x.Item3 != null && x.Item6 != null && ViewModel.SelectedTimetableFor.SearchResultType == SearchResultType.TimetableEntry && (!ViewModel.DisplayFavouritesOnly || !x.Item4.IsNullOrEmpty());

					stopsHeader.IsVisible = routeTimetable;
					stopsHeaderBackground.IsVisible = routeTimetable;
					stopsHeaderTopDivider.IsVisible = routeTimetable;
					stopsHeaderBottomDivider.IsVisible = routeTimetable;
					routeTimetableResults.IsVisible = routeTimetable;
					// A result list joins the accessibility tree only while it is visible and
					// VoiceOver is enabled.
					routeTimetableResults.SetAutomationPropertiesIsInAccessibleTree(routeTimetable && ViewModel.IsVoiceOverEnabled);
					stopTimetableResults.IsVisible = stopTimetable;
					stopTimetableResults.SetAutomationPropertiesIsInAccessibleTree(stopTimetable && ViewModel.IsVoiceOverEnabled);

					// Showing the route timetable hides the map controls, but a false value here
					// leaves them as they are.
					if (routeTimetable)
					{
						realTimeLegend.IsVisible = false;
						toggleMapButton.IsVisible = false;
						toggleMapIcon.IsVisible = false;
						stopTimetableBackground.IsVisible = false;
					}
				})
				.DisposeWith(eventSubscriptions);

			// hide "All Day" button loudly otherwise it won't get excluded from voiceover
			this.WhenAnyValue(x => x.ViewModel.IsLoading, x => x.ViewModel.StatusMessage, x => x.ViewModel.SelectedTimetableFor, x => x.ViewModel.DisplayCards, x => x.ViewModel.ShowAllDay)
				.DistinctUntilChanged()
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(x =>
				{
					var stopTimetable = GetStopTimetableVisibility(x.Item1, x.Item2, x.Item3, x.Item4);
					// The All Day button appears only with the stop timetable, and only while
					// ShowAllDay is false.
					stopTimetableAllDayButton.IsVisible = stopTimetable && !x.Item5;
				})
				.DisposeWith(eventSubscriptions);

			this.WhenAnyValue(x => x.ViewModel.MapIsVisible, x => x.ViewModel.IsVoiceOverEnabled, x => x.ViewModel.HasHistory)
				.DistinctUntilChanged()
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(x =>
				{
					// With VoiceOver enabled, the map and all its controls stay hidden whatever
					// MapIsVisible says. The stop background is shown, and the toggle's text is
					// set even though the toggle itself is hidden.
					if (x.Item2)
					{
						mapView.IsVisible = false;
						mapContainer.IsVisible = false;
						mapViewLocationButton.IsVisible = false;
						realTimeLegend.IsVisible = false;
						toggleMapButton.IsVisible = false;
						toggleMapIcon.IsVisible = false;
						stopTimetableBackground.IsVisible = true;
						toggleMapButton.Text = "Refresh timetable";
					}
					else
					{
						// With no selection, showing the map fills an empty status message with a
						// prompt. Hiding the map also hides every direction control.
						if (ViewModel.SelectedTimetableFor == null)
						{
							mapView.IsVisible = x.Item1;
							mapContainer.IsVisible = x.Item1;
							mapViewLocationButton.IsVisible = x.Item1;
							realTimeLegend.IsVisible = true;
							toggleMapButton.IsVisible = true;
							toggleMapIcon.IsVisible = true;

							if (x.Item1)
							{
								stopTimetableBackground.IsVisible = true;
								toggleMapButton.Text = "Hide map";
								if (string.IsNullOrEmpty(ViewModel.StatusMessage))
								{
									ViewModel.StatusMessage = "Select a nearby stop on the map or search for a timetable to display.";
								}
							}
							else
							{
								stopTimetableBackground.IsVisible = false;
								toggleMapButton.Text = "Show map";
								directionOneTab.IsVisible = false;
								directionTwoTab.IsVisible = false;
								directionOneButton.IsVisible = false;
								directionTwoButton.IsVisible = false;
								directionBottomLine.IsVisible = false;
							}
						}
						else
						{
							mapView.IsVisible = x.Item1;
							mapContainer.IsVisible = x.Item1;
							mapViewLocationButton.IsVisible = x.Item1;
							realTimeLegend.IsVisible = true;
							toggleMapButton.IsVisible = true;
							toggleMapIcon.IsVisible = true;

							if (x.Item1)
							{
								stopTimetableBackground.IsVisible = true;
								toggleMapButton.Text = "Hide map";
								// Centres on the selected stop's location, using the same fixed
								// span as the initial-centre stream below.
								var region = new MapRegion(new Position(ViewModel.SelectedTimetableFor.Location.Latitude, ViewModel.SelectedTimetableFor.Location.Longitude), 0.0045, 0.0045);
								mapView.MoveToRegion(region, false);
								// The handler is attached each time the map is shown with a
								// selection and detached when the map is hidden.
								mapView.SelectionChanged += OnMapSelectionChanged;
							}
							else
							{
								toggleMapButton.Text = "Show map";
								mapView.SelectionChanged -= OnMapSelectionChanged;
							}
						}
					}
				})
				.DisposeWith(eventSubscriptions);

			// Reacts to pin taps on the map itself, not to a view model property.
			this.WhenAnyValue(x => x.mapView.SelectedItem)
				.DistinctUntilChanged()
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(async x =>
				{
					NoCallOutMapPin pin = x as NoCallOutMapPin;

					// cancel needs to result in the previously selected vehicle or stop to display
					var selectedPin = pin?.Title == "RealTime_Vehicle" ? ViewModel.SelectedMapPin : x;

					if (selectedPin != null)
					{
						// Only selectable pins that are not vehicles load a timetable, using the
						// pin's StopId.
						if (pin.IsSelectable && pin.Title != "RealTime_Vehicle")
						{
							await ViewModel.SelectTimetable(pin.StopId); // need a base stop key i.e. 1-ABCD
						}
					}

					// Set after the awaited selection finishes, so the view model gets the new pin
					// only once its timetable has been requested. A null selection clears it.
					ViewModel.SelectedMapPin = selectedPin;
				})
				.DisposeWith(eventSubscriptions);

			// this mechanism relies on the pan or pinch gesture ceasing and then detecting a new visible region
			this.WhenAnyValue(x => x.mapView.VisibleRegion)
				.DistinctUntilChanged()
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(x =>
				{
					// Null regions are ignored. The first non-null region is always stored,
					// because MapVisibleRegion is still null at that point.
					if (x != null)
					{
						if (ViewModel.MapVisibleRegion == null ||
							(x.Center.Latitude != ViewModel.MapVisibleRegion.Center.Latitude && x.Center.Longitude != ViewModel.MapVisibleRegion.Center.Longitude))
						{
							ViewModel.MapVisibleRegion = x; // this serialises all stops within visible region
						}
					}
				})
				.DisposeWith(eventSubscriptions);

			// Label visibility comes from HasHistory through the helper method.
			this.WhenAnyValue(x => x.ViewModel.HasHistory)
				.DistinctUntilChanged()
				.ObserveOn(RxApp.MainThreadScheduler)
				.Select(x => GetBackHistoryLabelVisibility(x))
				.BindTo(this, v => v.backHistoryLabel.IsVisible)
				.DisposeWith(eventSubscriptions);

			// Writes the same three map controls as the VoiceOver-aware stream above without
			// checking VoiceOver, so whichever stream emits later decides their visibility.
			this.WhenAnyValue(x => x.ViewModel.MapIsVisible, x => x.ViewModel.InitialMapCenter)
				.DistinctUntilChanged()
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(x =>
				{
					mapView.IsVisible = x.Item1;
					mapContainer.IsVisible = x.Item1;
					mapViewLocationButton.IsVisible = x.Item1;

					if (mapView.IsVisible)
					{
						// Recentres only while the map is shown and a centre is known. A null
						// InitialMapCenter leaves the map where it is.
						if (x.Item2 != null)
						{
							var region = new MapRegion(new Position(x.Item2.Latitude, x.Item2.Longitude), 0.0045, 0.0045);
							mapView.MoveToRegion(region, false);
						}
					}
				})
				.DisposeWith(eventSubscriptions);

			// Each button runs its view model command. The visibility of these buttons is driven
			// by the streams above, not by the bindings here.
			this.BindCommand(ViewModel, vm => vm.SearchForTimetableCommand, v => v.timetableForButton).DisposeWith(eventSubscriptions);
			this.BindCommand(ViewModel, vm => vm.ToggleFavouriteTimetableCommand, v => v.favouriteTimetableButton).DisposeWith(eventSubscriptions);
			this.BindCommand(ViewModel, vm => vm.ShowTimePickerCommand, v => v.timePickerButton).DisposeWith(eventSubscriptions);
			this.BindCommand(ViewModel, vm => vm.EarlierCommand, v => v.earlierButton).DisposeWith(eventSubscriptions);
			this.BindCommand(ViewModel, vm => vm.LaterCommand, v => v.laterButton).DisposeWith(eventSubscriptions);
			this.BindCommand(ViewModel, vm => vm.AllDayCommand, v => v.stopTimetableAllDayButton).DisposeWith(eventSubscriptions);
			this.BindCommand(ViewModel, vm => vm.RetryCommand, v => v.retryButton).DisposeWith(eventSubscriptions);
			this.BindCommand(ViewModel, vm => vm.ToggleMapCommand, v => v.toggleMapButton).DisposeWith(eventSubscriptions);
			this.BindCommand(ViewModel, vm => vm.MoveToUserLocationCommand, v => v.mapViewLocationButton).DisposeWith(eventSubscriptions);
		}
	}
}
