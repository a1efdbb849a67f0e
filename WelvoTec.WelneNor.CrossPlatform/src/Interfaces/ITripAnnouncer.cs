using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform.Interfaces
{
    /// <summary>Trip announcer.</summary>
    public interface ITripAnnouncer
    {
        /// <summary>Starts the specified trip.</summary>
        /// <param name="trip">The trip.</param>
        /// <param name="mapPath">The map path.</param>
        /// <param name="routeName">Name of the route.</param>
        /// <param name="routeLineId">The route line identifier.</param>
        void Start(Trip trip, string mapPath, string routeName, string routeLineId);

        /// <summary>
        /// Displays the audio error message and pauses the announcer if it was running,
        /// or resumes the announcer after the error message has been heard.
        /// </summary>
        /// <param name="message"></param>
        void PauseOnError(string message);

        /// <summary>
        /// Counterpart of PauseOnError, but it takes no message.
        /// </summary>
        void ResumeOnError();

        /// <summary>Stops the specified message.</summary>
        /// <param name="message">The message.</param>
        void Stop(string message = "");

        /// <summary>Determines whether this instance is running.</summary>
        /// <returns></returns>
        bool IsRunning();

        string GetTripId();

        string GetRouteName();

        string GetRouteLineId();

        string GetCurrentStopId();

        /// <summary>
        /// The order is an int position, reported separately from the stop id.
        /// </summary>
        int GetCurrentStopOrder();

        TimetableAdjustmentState GetCurrentStopStatus();

        string GetCurrentStopDepartureDescription();

        string GetCurrentStopDescription();

        /// <summary>
        /// Takes the same four arguments as Start.
        /// </summary>
        void UpdateTrip(Trip trip, string mapPath, string routeName, string routeLineId);
    }
}
