/*
 * Holds the trips for one travel direction together with a direction description and the start
 * times of the previous and next trips, mapped to JSON by Newtonsoft.Json. Every constructor
 * parameter is optional and defaults to null. The type defines no Validate method, so nothing here
 * checks the trip list or its entries.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;
    using System;

    public partial class TravelDirectionTrips
    {
        /// <summary>
        /// Initializes a new instance of the TravelDirectionTrips class.
        /// </summary>
        public TravelDirectionTrips()
        {
            CustomInit();
        }
    
        /// <summary>
        /// Initializes a new instance of the TravelDirectionTrips class.
        /// </summary>
        public TravelDirectionTrips(TravelDirection? travelDirection = default(TravelDirection?), string directionDescription = default(string), IList<Trip> trips = default(IList<Trip>), System.DateTime? previousTripStartTimeUtc = default(System.DateTime?), System.DateTime? nextTripStartTimeUtc = default(System.DateTime?))
        {
            TravelDirection = travelDirection;
            DirectionDescription = directionDescription;
            Trips = trips;
            PreviousTripStartTimeUtc = previousTripStartTimeUtc;
            NextTripStartTimeUtc = nextTripStartTimeUtc;
            CustomInit();
        }
    
        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();
    
        [JsonProperty(PropertyName = "TravelDirection")]
        public TravelDirection? TravelDirection { get; set; }
    
        [JsonProperty(PropertyName = "DirectionDescription")]
        public string DirectionDescription { get; set; }
    
        [JsonProperty(PropertyName = "Trips")]
        public IList<Trip> Trips { get; set; }
    
        /// <summary>
        /// Nullable, so either neighbouring start time can be left null; nothing in this class
        /// relates these times to the entries in Trips.
        /// </summary>
        [JsonProperty(PropertyName = "PreviousTripStartTimeUtc")]
        public System.DateTime? PreviousTripStartTimeUtc { get; set; }
    
        [JsonProperty(PropertyName = "NextTripStartTimeUtc")]
        public System.DateTime? NextTripStartTimeUtc { get; set; }
    }
}
