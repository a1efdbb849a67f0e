using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using ReactiveUI;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Plan;
using i18n = WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelvoTec.WelneNor.CrossPlatform.Pages.Plan
{

    public partial class PlanJourneyPage : BaseRxContentPage<PlanJourneyViewModel>
    {
        /// <summary>
        /// Keeps the silhouette image at its own aspect ratio across the full page width; for a
        /// width of 400 the height becomes 338.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            // The base call runs first so the layout pass completes before the background sizes
            // are set.
            base.OnSizeAllocated(width, height);
            silhouetteBackground.WidthRequest = width;
            //IMG_WIDTH (850) : IMG_HEIGHT (718)= UIWidth : UIHeight
            // UIWidth : UIHeight = 1 : 0.845
            silhouetteBackground.HeightRequest = width * 0.845;
        }

        /// <summary>
        /// An item of current-location type shows its title only while the location service is
        /// enabled; otherwise the placeholder is used.
        /// </summary>
        string GetFromToLocationText(SearchItemViewModel item, string placeholderText, bool isLocationServiceEnabled)
        {
            if (item != null)
            {
                // Only if the location service is enabled, do String Binding does change from [Multiple Transit Stops] to [Current Location]
                // This will avoid the silhouette background to appear after the tapping on the [Cancel] button on the location permission alert
                if (!item.IsCurrentLocationType() || isLocationServiceEnabled)
                {
                    return item.Title; // String Binding to the From and To titles
                }
            }
            return placeholderText; // default string value if the location is unavailable or null
        }

        bool GetFromToFavouriteVisibility(SearchItemViewModel item)
        {
            // Null items, non-favourite destinations and the current location all hide the
            // favourite marker.
            return item != null && item.FavouriteType.IsFavouriteDestination() && !item.IsCurrentLocationType();
        }

        string GetTimePickerText(string timePickerText) => timePickerText;

        bool GetMetaContainerVisibility(bool isLoading, bool isError, string statusMessage)
        {
            // The loading and error area stays visible whenever a status message is present, even
            // when not loading and not in error.
            return isLoading || isError || !string.IsNullOrEmpty(statusMessage);
        }

        /// <summary>
        /// Travel notices need both ends of the journey chosen and no load or error in progress.
        /// </summary>
        bool GetTravelMessageVisibility(bool isLoading, bool isError, SearchItemViewModel fromLocation, SearchItemViewModel toLocation, CALDAREL.API.Client.Models.TravelMessage travelMessage)
        {
            return !isLoading && !isError && fromLocation != null && toLocation != null && travelMessage != null;
        }

        bool GetResultsRepeaterVisibility(bool isLoading, bool isError, string statusMessage, SearchItemViewModel fromLocation, SearchItemViewModel toLocation, System.Collections.Generic.IEnumerable<PlanJourneyOptionViewModel> collection)
        {
            // Results show only when no status message competes for the space and the list is
            // neither null nor empty.
            return !isLoading && !isError && string.IsNullOrEmpty(statusMessage) && fromLocation != null && toLocation != null && !collection.IsNullOrEmpty();
        }

        string GetFromButtonAccessibleDescription(string description) 
            => string.Format(i18n.Resx.Strings.JourneyPlanner_Accessibility_From_Description, description);

        string GetToButtonAccessibleDescription(string description)
            => string.Format(i18n.Resx.Strings.JourneyPlanner_Accessibility_To_Description, description);
    }
}
