/*
 * Rearranges the itinerary page's grid for two modes: a map with a draggable detail sheet, and a
 * screen-reader mode with a fixed split and drag disabled. The voice-over state is read in
 * OnAppearingFirstTime and OnAppearing, then applied through ToggleVoiceOverMode. OnSizeAllocated
 * keeps the sheet's middle anchor at half of the usable page height. Selecting a map pin animates
 * the sheet in, and clearing the selection animates it out. After a selection has shown the sheet,
 * _bottomSheetSet makes the next selection event detach the handler. When the sheet anchors, the
 * map row is resized to match, but never below the middle anchor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using ReactiveUI;
using WelvoTec.WelneNor.CrossPlatform.Controls;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using WelvoTec.WelneNor.Common;
using WelvoTec.WelneNor.Common.Utility;
using WelvoTec.CALDAREL.API.Client.Models;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Pages
{
    public partial class PlanItineraryPage : BaseRxContentPage<PlanItineraryViewModel>
    {
        void SetupAccessibility(CompositeDisposable eventSubscriptions)
        {
            // DistinctUntilChanged skips repeated values, and ObserveOn moves the visibility swap
            // onto the UI thread; the subscription ends when eventSubscriptions is disposed.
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
        void Handle_Fare_Tapped(object sender, System.EventArgs e)
        {
            // The region is null when the sender is not a VisualElement or its BindingContext is
            // not a Region; CanExecute still decides whether null is accepted.
            var region = (sender as VisualElement)?.BindingContext as CALDAREL.API.Client.Models.Region;
            if (ViewModel?.GoToFaresAndZonesInfoCommand.CanExecute(region) == true)
                ViewModel.GoToFaresAndZonesInfoCommand.Execute(region);
        }
        void ToggleVoiceOverMode(bool isVoiceOverEnabled)
        {
            // Voice-over mode uses a fixed 4:6 star split with the sheet confined to row 3;
            // otherwise the rows share space equally and the sheet spans rows 2–3.
            detailSheet.EnableContainerDrag = !isVoiceOverEnabled;
            if (isVoiceOverEnabled)
            {
                contentRowDefinition.Height = new GridLength(4, GridUnitType.Star);
                bottomSheetRowDefinition.Height = new GridLength(6, GridUnitType.Star);
                Grid.SetRowSpan(mapView, 1);
                Grid.SetRow(detailSheet, 3);
                Grid.SetRowSpan(detailSheet, 1);
            }
            else
            {
                contentRowDefinition.Height = GridLength.Star;
                bottomSheetRowDefinition.Height = GridLength.Star;
                Grid.SetRow(detailSheet, 2);
                Grid.SetRowSpan(detailSheet, 2);
                // Before the first layout Height is not positive, so the anchor would come out
                // meaningless; OnSizeAllocated sets it later instead.
                if (Height > 0)
                {
                    detailSheet.MiddleAnchor = GetPageHeight() / 2;
                    detailSheet.TranslationY = detailSheet.MiddleAnchor;
                }
            }
            detailSheet.ResetToDefaultState();
            this.ForceLayout();
        }
        /// <summary>
        /// The result is the space left for content, e.g. 800 − 100 header − 40 disruption − 56
        /// bottom bar = 604 on Android. The bottom bar counts as 0 on iOS, and the method returns 0
        /// in voice-over mode.
        /// </summary>
        double OnInternalHeightChanged(bool isVoiceOverEnabled, double headerHeight, double disruptionHeight)
        {
            var bottomBarHeight = 0d;
            if (Device.RuntimePlatform != Device.iOS)
                bottomBarHeight = WelvotecFormsApp.TabbedPage?.BottomBarHeight ?? 0;

            if (isVoiceOverEnabled)
                return 0;
            return Height - headerHeight - disruptionHeight - bottomBarHeight;
        }
        void OnInternalDetailSheetAnchored(object sender, double e) => UpdateMapViewHeight(e);
        void AnimateContainer(View view, bool isVisible)
        {
            if (isVisible)
            {
                view.Opacity = 0;
                view.TranslationY = -(view.Height / 2);
                view.FadeTo(1, 200, Easing.SpringIn);
                view.TranslateTo(view.TranslationX, 0, 200, Easing.SinOut);
            }
        }
        /// <summary>
        /// For example, with MiddleAnchor 380 a request of 300 is ignored, while 500 sets the
        /// content row to an absolute 500.
        /// </summary>
        void UpdateMapViewHeight(double desiredHeight)
        {
            // Don't go beyond it's halfway anchor
            if (desiredHeight < detailSheet.MiddleAnchor)
                return;
            contentRowDefinition.Height = new GridLength(desiredHeight);
        }
        /// <summary>
        /// The span is the corner-to-corner distance of the pins' bounds in metres plus 100, raised
        /// to at least 500 and halved. For example, 200 m becomes 300, which rises to 500, and half
        /// of that gives 250. The result is divided by 850 before being passed to GetBoundingBox.
        /// </summary>
        void RecenterMapRegion(IEnumerable<IMapPin> pins)
        {
            // Define a region
            var mapRegion = MapRegion.FromPositions(pins.Select(x => x.Location));

            var center = mapRegion.ToCenter();
            var distanceInMeters = GeoCodeCalc.CalcDistance(mapRegion.TopLeft.Latitude, mapRegion.TopLeft.Longitude, mapRegion.BottomRight.Latitude, mapRegion.BottomRight.Longitude, GeoCodeCalc.GeoCodeCalcMeasurement.Kilometers) * 1000;

            // Get a mixmum distance between 500m and the previous distance + 100m, then split in the center of the screen
            var revisedDistanceInMeters = Math.Max(500, distanceInMeters + 100) / 2;

            // Convert radius to approximate latitude/longitude offsets
            var boundingBox = GeoCodeCalc.GetBoundingBox(center.ToLatLng(), revisedDistanceInMeters / 850);
            mapRegion = new MapRegion(boundingBox.TopLeft.ToPosition(), boundingBox.BottomRight.ToPosition());

            // Move the camera
            mapView.MoveToRegion(mapRegion, false);
        }
        /// <summary>
        /// The handlers are detached so the map and the sheet no longer call back into this page.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                mapView.SelectionChanged -= OnMapPinSelectionChanged;
                detailSheet.OnAnchored -= OnInternalDetailSheetAnchored;
            }
        }
        protected override Action OnAppearingFirstTime => () =>
                {
                    IsVoiceOverEnabled = _accessibilityAnnouncer.IsVoiceOverEnabled();
                    ToggleVoiceOverMode(IsVoiceOverEnabled);
                };

        protected override void OnAppearing()
        {
            IsVoiceOverEnabled = _accessibilityAnnouncer.IsVoiceOverEnabled();
            // Drag should equal !IsVoiceOverEnabled, so equality means the layout is stale and
            // must be re-applied.
            if (detailSheet.EnableContainerDrag == IsVoiceOverEnabled)
                ToggleVoiceOverMode(IsVoiceOverEnabled);
            base.OnAppearing();
        }
        double GetPageHeight() => Height - disruptionButton.Height;
        /// <summary>
        /// Spaces are stripped and the result is lowercased, so a culture's "9:05 AM" becomes
        /// "9:05am".
        /// </summary>
        string ConvertArrivalDepartureTime(DateTime start, DateTime end) => string.Concat(start.ToShortTimeString().ToLower().Replace(" ", string.Empty), " - ", end.ToShortTimeString().ToLower().Replace(" ", string.Empty));
        /// <summary>
        /// TotalMinutes is a double, so the raw value is printed, including any fraction.
        /// </summary>
        string ConvertTotalTravelTime(DateTime start, DateTime end) => $"Total travel time {end.Subtract(start).TotalMinutes} min";
        /// <summary>
        /// The price comes from the first fare only, e.g. 3.5 gives "$3.50"; an empty list yields
        /// null.
        /// </summary>
        string ConvertFare(IEnumerable<FareDetail> fares) => fares.FirstOrDefault()?.Price.ToString($"$0.00");
        /// <summary>
        /// 1 gives "1 zone, Adult", 3 gives "3 zones, Adult", and zero or less uses the resource
        /// string.
        /// </summary>
        string ConvertZone(int totalZone) => totalZone > 0 ? $"{totalZone} zone{(totalZone > 1 ? "s" : string.Empty)}, Adult" : Strings.Itinerary_FareContainer_NoZones_Description;
        async void OnMapPinSelectionChanged(object sender, MapEventArgs<IMapAnnotation> e)
        {
            // Once a selection has shown the sheet, the next event detaches this handler and does
            // nothing else.
            if (_bottomSheetSet)
            {
                mapView.SelectionChanged -= OnMapPinSelectionChanged;
                return;
            }

            if (e.Value == null)
            {
                await AnimateClearStopSelection();
                return;
            }
            _bottomSheetSet = true;
            await AnimateNewStopSelection();
        }
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // For example, a height of 800 with a 40-high disruption button gives an anchor of
            // 380; in voice-over mode the anchor is 0.
            if (height > 0)
                detailSheet.MiddleAnchor = IsVoiceOverEnabled ? 0 : GetPageHeight() / 2;
        }
        async Task AnimateNewStopSelection()
        {
            try
            {
                detailSheet.IsVisible = true;

                if (IsVoiceOverEnabled)
                {
                    detailSheet.TranslationY = 0;
                }
                else
                {
                    // After the slide, the content row takes the sheet's offset so the map exactly
                    // fills the space above it.
                    await detailSheet.TranslateTo(detailSheet.TranslationX, GetPageHeight() / 2, 250, Easing.SinOut);
                    Grid.SetRowSpan(mapView, 1);

                    contentRowDefinition.Height = new GridLength(detailSheet.TranslationY);
                }
            }
            catch
            {
                // If the animation throws, the same end state is applied directly without
                // animating.
                Grid.SetRowSpan(mapView, 1);
                contentRowDefinition.Height = GetPageHeight() / 2;
                detailSheet.IsVisible = true;
                detailSheet.TranslationY = GetPageHeight() / 2;
            }
        }
        async Task AnimateClearStopSelection()
        {
            try
            {
                if (!IsVoiceOverEnabled)
                {
                    // The map row is expanded before the slide so the map fills the space the
                    // sheet vacates.
                    contentRowDefinition.Height = new GridLength(GetPageHeight());
                    await detailSheet.TranslateTo(detailSheet.TranslationX, GetPageHeight(), 250, Easing.SinOut);
                }
                else
                {
                    detailSheet.TranslationY = GetPageHeight();
                }
            }
            catch
            {
                detailSheet.TranslationY = detailSheet.Height;
            }
            finally
            {
                // Whether or not the animation succeeds, the sheet is reset and hidden.
                detailSheet.ResetToDefaultState();
                detailSheet.IsVisible = false;
            }
        }
    }
}
