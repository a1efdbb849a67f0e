/*
 * Carries the stops, their timetables and a service notice summary for JSON under the keys set by
 * JsonProperty. Validate walks the three parts in order, stops, then timetables, then notices,
 * calling each child's own Validate and skipping null lists and null elements; the first exception
 * a child throws ends the walk and reaches the caller.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;

namespace WelvoTec.CALDAREL.API.Client.Models
{
    public class StationTimetablesResult
    {
        public StationTimetablesResult() { }

        /// <summary>
        /// All arguments are optional and default to null, which Validate tolerates.
        /// </summary>
        public StationTimetablesResult(IList<Stop> stops = default(IList<Stop>), IList<StopTimetable> timetables = default(IList<StopTimetable>), TimetableServiceNoticeSummary serviceNotices = default(TimetableServiceNoticeSummary))
        {
            Stops = stops;
            Timetables = timetables;
            ServiceNotices = serviceNotices;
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
        public IList<StopTimetable> Timetables { get; set; }

        /// <summary>
        /// Gets or sets the ServiceNotices property.
        /// </summary>
        [JsonProperty(PropertyName = "ServiceNotices")]
        public TimetableServiceNoticeSummary ServiceNotices { get; set; }

        /// <summary>
        /// Validate the object.
        /// </summary>
        /// <exception cref="Microsoft.Rest.ValidationException">
        /// Thrown if validation fails
        /// </exception>
        public virtual void Validate()
        {
            // A null list is accepted as having nothing to check.
            if (this.Stops != null)
            {
                foreach (var element in this.Stops)
                {
                    // Null entries are skipped rather than rejected.
                    if (element != null)
                    {
                        // Any exception from a stop propagates immediately, so later stops, the
                        // timetables and the notices are not checked.
                        element.Validate();
                    }
                }
            }
            if (this.Timetables != null)
            {
                foreach (var element1 in this.Timetables)
                {
                    if (element1 != null)
                    {
                        element1.Validate();
                    }
                }
            }
            // The summary is optional; it is validated only when present.
            if (this.ServiceNotices != null)
            {
                this.ServiceNotices.Validate();
            }
        }
    }
}
