/*
 * Turns a tapped detail-sheet item's positions into map pins and recentres the map on them, first
 * resetting the sheet and animating unless VoiceOver is on.
 */
using System;
using System.Linq;
using WelvoTec.WelneNor.CrossPlatform.Controls;
using WelvoTec.WelneNor.CrossPlatform.Extensions;
using WelvoTec.WelneNor.CrossPlatform.Imports;
using WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps;
using WelvoTec.WelneNor.CrossPlatform.Resources;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using WelvoTec.CALDAREL.API.Client.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelvoTec.WelneNor.CrossPlatform.Pages {
    public partial class PlanItineraryPage : BaseRxContentPage<PlanItineraryViewModel> {
        /// <summary>
        /// Pin styling follows the view model's dark-mode flag at the moment the pin is built.
        /// </summary>
        MapPin CreateMapPin(LatLng latLng) {
            var pin = new MapPin(ViewModel.IsDarkMode);
            pin.Location = new Position(latLng.Lat.Value,latLng.Lng.Value);
            return pin;
        }

        private async void DetailSheet_Repeated(object sender, EventArgs e) {
            // On Android, taps are ignored while the sheet reports items cannot be tapped.
            if (Device.RuntimePlatform == Device.Android && !detailSheet.CanTapItem) return;
            if ((sender as VisualElement)?.BindingContext is PlanItinerarySheetItemViewModel viewModel) {
              // Deferred query: each enumeration, here and in RecenterMapRegion, builds fresh
              // MapPin objects.
              var pins = viewModel.Positions.Select(x => new MapPin(ViewModel.IsDarkMode) { Location = new Position(x.Lat.Value, x.Lng.Value) });
              // An item without positions leaves both sheet and map unchanged.
              if (pins.IsNullOrEmpty()) return;

              // With VoiceOver on, the sheet reset and animation are skipped and only the map
              // moves.
              if (!IsVoiceOverEnabled) {
                detailSheet.ResetToDefaultState();
                await AnimateNewStopSelection();
              }

              // Handle map moving to current segment.
              RecenterMapRegion(pins);
            }
        }
    }
}
