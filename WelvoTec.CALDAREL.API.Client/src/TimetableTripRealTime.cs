/*
 * Holds realtime data for one trip departure: the stop, when the data was last updated, the
 * expected departure, an adjustment state, stop and trip relationship values and delay flags,
 * mapped to JSON by Newtonsoft.Json. TimetableTripDeparture validates it when present. Only the
 * two list members are checked, since the value-typed members cannot be null and the stop strings
 * are optional.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;
    using System;

    public partial class TimetableTripRealTime
    {
        /// <summary>
        /// Initializes a new instance of the TimetableTripRealTime class.
        /// </summary>
        public TimetableTripRealTime()
        {
            CustomInit();
        }
    
        /// <summary>
        /// Initializes a new instance of the TimetableTripRealTime class.
        /// </summary>
        public TimetableTripRealTime(System.DateTime lastUpdatedAtUtc, System.DateTime expectedDepartureUtc, TimetableAdjustmentState state, IList<StopRelationshipFlags?> stopRelationship, StopRelationshipType stopRelationshipType, TripRelationshipType tripRelationship, IList<DelayFlags?> delay, string stopId = default(string), string stopIdentifier = default(string))
        {
            // The constructor takes seven required parameters followed by the optional stop id and
            // identifier, but assigns in declaration order, so the two orders differ.
            StopId = stopId;
            StopIdentifier = stopIdentifier;
            LastUpdatedAtUtc = lastUpdatedAtUtc;
            ExpectedDepartureUtc = expectedDepartureUtc;
            State = state;
            StopRelationship = stopRelationship;
            StopRelationshipType = stopRelationshipType;
            TripRelationship = tripRelationship;
            Delay = delay;
            CustomInit();
        }
    
        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();
    
        [JsonProperty(PropertyName = "StopId")]
        public string StopId { get; set; }
    
        [JsonProperty(PropertyName = "StopIdentifier")]
        public string StopIdentifier { get; set; }
    
        [JsonProperty(PropertyName = "LastUpdatedAtUtc")]
        public System.DateTime LastUpdatedAtUtc { get; set; }
    
        [JsonProperty(PropertyName = "ExpectedDepartureUtc")]
        public System.DateTime ExpectedDepartureUtc { get; set; }
    
        [JsonProperty(PropertyName = "State")]
        public TimetableAdjustmentState State { get; set; }
    
        /// <summary>
        /// A list of nullable flag values rather than a single value; Validate requires the list to
        /// exist but accepts it empty or with null entries.
        /// </summary>
        [JsonProperty(PropertyName = "StopRelationship")]
        public IList<StopRelationshipFlags?> StopRelationship { get; set; }
    
        [JsonProperty(PropertyName = "StopRelationshipType")]
        public StopRelationshipType StopRelationshipType { get; set; }
    
        [JsonProperty(PropertyName = "TripRelationship")]
        public TripRelationshipType TripRelationship { get; set; }
    
        /// <summary>
        /// Same shape as StopRelationship: the list itself must be non-null, while its entries may
        /// be null.
        /// </summary>
        [JsonProperty(PropertyName = "Delay")]
        public IList<DelayFlags?> Delay { get; set; }
    
        /// <summary>
        /// Validate the object.
        /// </summary>
        /// <exception cref="ValidationException">
        /// Thrown if validation fails
        /// </exception>
        public virtual void Validate()
        {
            // StopRelationship is checked before Delay, so when both are null only
            // StopRelationship is named in the exception.
            if (StopRelationship == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "StopRelationship");
            }
            if (Delay == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "Delay");
            }
        }
    }
}
