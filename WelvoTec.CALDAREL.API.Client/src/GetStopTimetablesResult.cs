namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;
    using System.Net.Http;

    /// <summary>
    /// GetStopTimetablesResult.
    /// </summary>
    public partial class GetStopTimetablesResult
    {
        /// <summary>
        /// Initializes a new instance of the GetStopTimetablesResult class.
        /// </summary>
        public GetStopTimetablesResult()
        {
            CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the GetStopTimetablesResult class.
        /// </summary>
        public GetStopTimetablesResult(System.Collections.Generic.IList<StopTimetable> stopTimetables = default(System.Collections.Generic.IList<StopTimetable>))
        {
            // The list is stored as given, so a null list stays null and the caller must check
            // before enumerating.
            StopTimetables = stopTimetables;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();

        /// <summary>
        /// Gets or sets stop timetables
        /// </summary>
        [JsonProperty(PropertyName = "StopTimetables")]
        public System.Collections.Generic.IList<StopTimetable> StopTimetables { get; set; }

    }
}
