using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;

namespace WelvoTec.CALDAREL.API.Client.Models
{
    /// <summary>
    /// Has no Validate method, so its stops and timetables are not checked unless a caller checks
    /// them.
    /// </summary>
    public class StationTimetableGrouped
    {
        public StationTimetableGrouped() { }

        public StationTimetableGrouped(IList<Stop> stops = default(IList<Stop>), IList<StopTimetableGrouped> timetables = default(IList<StopTimetableGrouped>))
        {
            Stops = stops;
            Timetables = timetables;
        }

        /// <summary>
        /// Gets or sets the Stops property.
        /// </summary>
        [JsonProperty(PropertyName = "Stops")]
        public IList<Stop> Stops { get; set; }

        /// <summary>
        /// Gets or sets the Timetables property.
        /// </summary>
        [JsonProperty(PropertyName = "Timetables")]
        public IList<StopTimetableGrouped> Timetables { get; set; }
    }
}
