/*
 * Models one trip of a route as exchanged in JSON, combining timetable data with optional
 * real-time vehicle data and service notices. Validate requires three identifiers, but the
 * constructor accepts nulls for them, and every other property may be absent. Validate first
 * checks those identifiers in order and then recurses into the nested departures, vehicle, notice
 * summary and lines, so one call checks the whole object graph below a trip.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;

    public class Trip
    {
        /// <summary>
        /// Initializes a new instance of the Trip class.
        /// </summary>
        public Trip()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Trip class.
        /// </summary>
        public Trip(string id, string routeLineId, string routeName, System.Collections.Generic.IList<StopInfo> departures = null, RealTimeTripVehicle vehicle = null, bool? hasRealtime = default(bool?), string regionName = null, string vehicleDisplay = null, System.Collections.Generic.IList<string> notes = null, ServiceNoticeSeverity? maxNoticeSeverity = default(ServiceNoticeSeverity?), TimetableServiceNoticeSummary serviceNotices = null, System.Collections.Generic.IList<Line> lines = null, string path = null)
        {
            // These are plain assignments with no checks, so a Trip built with a null id is
            // rejected only when Validate runs.
            Departures = departures;
            Vehicle = vehicle;
            HasRealtime = hasRealtime;
            Id = id;
            RouteLineId = routeLineId;
            RouteName = routeName;
            RegionName = regionName;
            VehicleDisplay = vehicleDisplay;
            Notes = notes;
            MaxNoticeSeverity = maxNoticeSeverity;
            ServiceNotices = serviceNotices;
            Lines = lines;
            Path = path;
        }

        [JsonProperty(PropertyName = "Departures")]
        public System.Collections.Generic.IList<StopInfo> Departures { get; set; }

        [JsonProperty(PropertyName = "Vehicle")]
        public RealTimeTripVehicle Vehicle { get; set; }

        /// <summary>
        /// Because this is nullable, a missing value can be told apart from false.
        /// </summary>
        [JsonProperty(PropertyName = "HasRealtime")]
        public bool? HasRealtime { get; set; }

        [JsonProperty(PropertyName = "Id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "RouteLineId")]
        public string RouteLineId { get; set; }

        [JsonProperty(PropertyName = "RouteName")]
        public string RouteName { get; set; }

        [JsonProperty(PropertyName = "RegionName")]
        public string RegionName { get; set; }

        [JsonProperty(PropertyName = "VehicleDisplay")]
        public string VehicleDisplay { get; set; }

        [JsonProperty(PropertyName = "Notes")]
        public System.Collections.Generic.IList<string> Notes { get; set; }

        /// <summary>
        /// This is null when the key is missing or null in the JSON.
        /// </summary>
        [JsonProperty(PropertyName = "MaxNoticeSeverity")]
        public ServiceNoticeSeverity? MaxNoticeSeverity { get; set; }

        [JsonProperty(PropertyName = "ServiceNotices")]
        public TimetableServiceNoticeSummary ServiceNotices { get; set; }

        [JsonProperty(PropertyName = "Lines")]
        public System.Collections.Generic.IList<Line> Lines { get; set; }

        [JsonProperty(PropertyName = "Path")]
        public string Path { get; set; }

        /// <summary>
        /// Validate the object.
        /// </summary>
        /// <exception cref="ValidationException">
        /// Thrown if validation fails
        /// </exception>
        public virtual void Validate()
        {
            // Checks stop at the first failure, so if Id and RouteName are both null, only Id is
            // reported. The property name is passed to the exception along with the CannotBeNull
            // rule.
            if (Id == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "Id");
            }
            if (RouteLineId == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "RouteLineId");
            }
            if (RouteName == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "RouteName");
            }
            // Null collections and null entries are skipped rather than rejected, so Departures
            // may be absent or contain null items.
            if (Departures != null)
            {
                foreach (var element in Departures)
                {
                    if (element != null)
                    {
                        element.Validate();
                    }
                }
            }
            // Single nested objects are validated only when present, so a missing Vehicle or
            // ServiceNotices is allowed.
            if (Vehicle != null)
            {
                Vehicle.Validate();
            }
            if (ServiceNotices != null)
            {
                ServiceNotices.Validate();
            }
            // This follows the same pattern as Departures. Notes, a list of strings, and Path are
            // not checked at all.
            if (Lines != null)
            {
                foreach (var element1 in Lines)
                {
                    if (element1 != null)
                    {
                        element1.Validate();
                    }
                }
            }
        }
    }
}
