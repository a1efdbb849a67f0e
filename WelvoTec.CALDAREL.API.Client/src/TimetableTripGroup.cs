/*
 * Groups trips at one location and stop together with a list of times, for JSON exchange via
 * Newtonsoft.Json. Location and Stop are required, both as constructor parameters and in Validate.
 * Validate checks Location before Stop, then validates each of them, then validates every non-null
 * trip.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;
    using System;

    public partial class TimetableTripGroup
    {
        /// <summary>
        /// Initializes a new instance of the TimetableTripGroup class.
        /// </summary>
        public TimetableTripGroup()
        {
            CustomInit();
        }
    
        /// <summary>
        /// Initializes a new instance of the TimetableTripGroup class.
        /// </summary>
        public TimetableTripGroup(Location location, Stop stop, string stopOrStationId = default(string), IList<System.DateTime?> times = default(IList<System.DateTime?>), IList<StopTimetableTrip> trips = default(IList<StopTimetableTrip>))
        {
            Location = location;
            Stop = stop;
            StopOrStationId = stopOrStationId;
            Times = times;
            Trips = trips;
            CustomInit();
        }
    
        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();
    
        [JsonProperty(PropertyName = "Location")]
        public Location Location { get; set; }
    
        [JsonProperty(PropertyName = "Stop")]
        public Stop Stop { get; set; }
    
        [JsonProperty(PropertyName = "StopOrStationId")]
        public string StopOrStationId { get; set; }
    
        /// <summary>
        /// The setter is private, so outside code fills Times only through the constructor or
        /// deserialization; Newtonsoft.Json assigns non-public setters on members marked with
        /// JsonProperty. Entries are nullable, so individual times may be null, and Validate does
        /// not inspect this list.
        /// </summary>
        [JsonProperty(PropertyName = "Times")]
        public IList<System.DateTime?> Times { get; private set; }
    
        /// <summary>
        /// Same private-setter rule as Times; Validate walks this list, skipping null entries and
        /// accepting a null or empty list.
        /// </summary>
        [JsonProperty(PropertyName = "Trips")]
        public IList<StopTimetableTrip> Trips { get; private set; }
    
        /// <summary>
        /// Validate the object.
        /// </summary>
        /// <exception cref="ValidationException">
        /// Thrown if validation fails
        /// </exception>
        public virtual void Validate()
        {
            // Throws on the first missing member, Location then Stop; nested validation runs only
            // after both are known to exist, and exceptions from it propagate unchanged.
            if (Location == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "Location");
            }
            if (Stop == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "Stop");
            }
            if (Location != null)
            {
                Location.Validate();
            }
            if (Stop != null)
            {
                Stop.Validate();
            }
            if (Trips != null)
            {
                foreach (var element in Trips)
                {
                    if (element != null)
                    {
                        element.Validate();
                    }
                }
            }
        }
    }
}
