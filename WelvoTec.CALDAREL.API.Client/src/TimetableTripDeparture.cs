namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System;

    public partial class TimetableTripDeparture
    {
        /// <summary>
        /// Initializes a new instance of the TimetableTripDeparture class.
        /// </summary>
        public TimetableTripDeparture()
        {
            CustomInit();
        }
    
        /// <summary>
        /// Initializes a new instance of the TimetableTripDeparture class.
        /// </summary>
        public TimetableTripDeparture(System.DateTime scheduledDepartUtc, DepartureBoardingKind canBoardDebark, int order, string stopId = default(string), string stopIdentifier = default(string), TimetableTripRealTime realtime = default(TimetableTripRealTime))
        {
            // StopId and StopIdentifier are optional. ScheduledDepartUtc, CanBoardDebark and Order
            // are required value types.
            StopId = stopId;
            StopIdentifier = stopIdentifier;
            ScheduledDepartUtc = scheduledDepartUtc;
            CanBoardDebark = canBoardDebark;
            // Order is a plain int, so a departure built without one gets 0.
            Order = order;
            Realtime = realtime;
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
    
        [JsonProperty(PropertyName = "ScheduledDepartUtc")]
        public System.DateTime ScheduledDepartUtc { get; set; }
    
        [JsonProperty(PropertyName = "CanBoardDebark")]
        public DepartureBoardingKind CanBoardDebark { get; set; }
    
        [JsonProperty(PropertyName = "Order")]
        public int Order { get; set; }
    
        [JsonProperty(PropertyName = "Realtime")]
        public TimetableTripRealTime Realtime { get; set; }
    
        /// <summary>
        /// Validate the object.
        /// </summary>
        /// <exception cref="ValidationException">
        /// Thrown if validation fails
        /// </exception>
        public virtual void Validate()
        {
            // Realtime is optional. When it is present, its StopRelationship and Delay lists must
            // be non-null.
            if (Realtime != null)
            {
                Realtime.Validate();
            }
        }
    }
}
