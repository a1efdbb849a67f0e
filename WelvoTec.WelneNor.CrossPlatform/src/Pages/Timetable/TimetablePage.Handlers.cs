/*
 * Event handlers and binding helpers for a timetable page: they size the background art, pass
 * platform picker and map pin choices to the view model, clear list selection and compute
 * visibility flags. On iOS, picking a platform hides the stop results from the accessibility tree
 * and subscribes an Unfocused handler that shows them again and unsubscribes itself. The metadata
 * panel shows while loading or when there is a status message, and the timetables only when
 * neither holds, so both are never visible together.
 */
using System;
using System.Linq;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Reactive.Linq;
using WelvoTec.WelneNor.CrossPlatform.Imports;
using WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps;
using WelvoTec.WelneNor.CrossPlatform.Mapping;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Timetable;

namespace WelvoTec.WelneNor.CrossPlatform.Pages.Timetable {
    public partial class TimetablePage : BaseRxContentPage<TimetableViewModel> {

        protected override void OnSizeAllocated(double width, double height) {
            base.OnSizeAllocated(width, height);
            silhouetteBackground.WidthRequest = width;
            // Height keeps a fixed ratio to width; for example, a width of 400 gives a height of
            // 338.
            silhouetteBackground.HeightRequest = width * 0.845;
        }

        private void OnPlatformSelectedIndexChanged(object sender, EventArgs e) {
            // Changes are ignored before a view model exists or while it is loading.
            if (ViewModel == null || ViewModel.IsLoading) {
                return;
            }

            if (Device.RuntimePlatform == Device.iOS) {
                if (stopTimetableResults != null) {
                    stopTimetableResults.SetAutomationPropertiesIsInAccessibleTree(false);
                }

                if (platformPicker != null) {
                    // OnPlatformUnfocused undoes the hiding above and removes this subscription
                    // after one call.
                    platformPicker.Unfocused += OnPlatformUnfocused;
                }
            }

            // Null or empty-text selections are never sent to the command.
            if (platformPicker != null && platformPicker.SelectedItem != null &&
                platformPicker.SelectedItem.ToString() != string.Empty) {
                ViewModel.SelectPlatformCommand.Execute(platformPicker.SelectedItem.ToString());
            }
        }

        private void OnPlatformUnfocused(object sender, EventArgs e) {
            if (Device.RuntimePlatform != Device.iOS) {
                return;
            }

            platformPicker.Unfocused -= OnPlatformUnfocused;
            stopTimetableResults.SetAutomationPropertiesIsInAccessibleTree(true);
        }

        private async void OnMapSelectionChanged(object sender, MapEventArgs<IMapAnnotation> e) {
            // Only selectable NoCallOutMapPin pins load a timetable, and pins titled
            // "RealTime_Vehicle" are skipped.
            if (!(e.Value is NoCallOutMapPin pin) || !pin.IsSelectable || pin.Title == "RealTime_Vehicle") {
                return;
            }

            await ViewModel.SelectTimetable(pin.StopId);
        }

        private void OnStopItemTapped(object sender, EventArgs e) {
            // Clearing the selection keeps the tapped row from staying selected.
            stopTimetableResults.SelectedItem = null;
        }

        private bool GetMetadataVisibility(bool isLoading, string statusMessage) {
            return isLoading || !string.IsNullOrEmpty(statusMessage);
        }

        private bool GetRouteTimetableVisibility(bool isLoading, string statusMessage, SearchItemViewModel selectedTimetableFor, ObservableCollection<TimetableGridRowViewModel> rows) {
            // Also needs a selected item and at least one row.
            return !isLoading && string.IsNullOrEmpty(statusMessage) && selectedTimetableFor != null && !rows.IsNullOrEmpty();
        }

        private bool GetStopTimetableVisibility(bool isLoading, string statusMessage, SearchItemViewModel selectedTimetableFor, ObservableCollection<TimetableCardViewModel> rows) {
            return !isLoading && string.IsNullOrEmpty(statusMessage) && selectedTimetableFor != null && !rows.IsNullOrEmpty();
        }
        private bool GetBackHistoryLabelVisibility(bool hasHistory) {
            // The back history label is shown only on iOS and only when there is history.
            return Device.RuntimePlatform == Device.iOS && hasHistory;
        }
    }

}
