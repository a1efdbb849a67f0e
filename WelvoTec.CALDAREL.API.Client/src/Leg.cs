namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System;
    using System.Linq;

    /// <summary>
    /// Leg.
    /// </summary>
    public partial class Leg
    {
        /// <summary>
        /// Initializes a new instance of the Leg class.
        /// </summary>
        public Leg()
        {
            CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the Leg class.
        /// </summary>
        public Leg(System.DateTime arrivalTimeUtc, System.DateTime departureTimeUtc, int distanceM, int durationMins, string polyline, bool sameVehicleContinuation, TravelMode travelMode, Stop fromStop = default(Stop), LegRouteDefinition legRoute = default(LegRouteDefinition), int? numberOfStops = default(int?), Stop toStop = default(Stop), string tripId = default(string), ServiceNoticeSeverity? maxNoticeSeverity = default(ServiceNoticeSeverity?))
        {
            // The first seven parameters are required only at compile time; Validate enforces just
            // Polyline.
            ArrivalTimeUtc = arrivalTimeUtc;
            DepartureTimeUtc = departureTimeUtc;
            // DistanceM is a non-nullable int, so a missing JSON value reads as 0.
            DistanceM = distanceM;
            DurationMins = durationMins;
            FromStop = fromStop;
            Polyline = polyline;
            LegRoute = legRoute;
            // NumberOfStops is nullable, so null means unknown rather than zero stops.
            NumberOfStops = numberOfStops;
            // SameVehicleContinuation defaults to false when absent from the JSON.
            SameVehicleContinuation = sameVehicleContinuation;
            ToStop = toStop;
            // TravelMode is non-nullable, so an absent value takes the enum's default member
            // instead of null.
            TravelMode = travelMode;
            TripId = tripId;
            MaxNoticeSeverity = maxNoticeSeverity;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();

        /// <summary>
        /// Gets or sets arrival time in UTC format
        /// </summary>
        [JsonProperty(PropertyName = "ArrivalTimeUtc")]
        public System.DateTime ArrivalTimeUtc { get; set; }

        /// <summary>
        /// Gets or sets departure time in UTC format
        /// </summary>
        [JsonProperty(PropertyName = "DepartureTimeUtc")]
        public System.DateTime DepartureTimeUtc { get; set; }

        /// <summary>
        /// Gets or sets the distance of the leg in meters, only available for
        /// walk legs currently
        /// </summary>
        [JsonProperty(PropertyName = "DistanceM")]
        public int DistanceM { get; set; }

        /// <summary>
        /// Gets or sets the duration of the leg in minutes
        /// </summary>
        [JsonProperty(PropertyName = "DurationMins")]
        public int DurationMins { get; set; }

        /// <summary>
        /// Gets or sets from location
        /// </summary>
        [JsonProperty(PropertyName = "FromStop")]
        public Stop FromStop { get; set; }

        /// <summary>
        /// Gets or sets polyline
        /// </summary>
        [JsonProperty(PropertyName = "Polyline")]
        public string Polyline { get; set; }

        /// <summary>
        /// Gets or sets legRoute
        /// </summary>
        [JsonProperty(PropertyName = "LegRoute")]
        public LegRouteDefinition LegRoute { get; set; }

        /// <summary>
        /// Gets or sets number of stops
        /// </summary>
        [JsonProperty(PropertyName = "NumberOfStops")]
        public int? NumberOfStops { get; set; }

        /// <summary>
        /// Gets or sets whether it is connecting second to the parent route
        /// </summary>
        [JsonProperty(PropertyName = "SameVehicleContinuation")]
        public bool SameVehicleContinuation { get; set; }

        /// <summary>
        /// Gets or sets to location
        /// </summary>
        [JsonProperty(PropertyName = "ToStop")]
        public Stop ToStop { get; set; }

        /// <summary>
        /// Gets or sets travel mode for this leg of the trip
        /// </summary>
        [JsonProperty(PropertyName = "TravelMode")]
        public TravelMode TravelMode { get; set; }

        /// <summary>
        /// Gets or sets trip id
        /// </summary>
        [JsonProperty(PropertyName = "TripId")]
        public string TripId { get; set; }

        /// <summary>
        /// Gets or sets max notice severity
        /// </summary>
        [JsonProperty(PropertyName = "MaxNoticeSeverity")]
        public ServiceNoticeSeverity? MaxNoticeSeverity { get; set; }

        /// <summary>
        /// Validate the object.
        /// </summary>
        /// <exception cref="Microsoft.Rest.ValidationException">
        /// Thrown if validation fails
        /// </exception>
        public virtual void Validate()
        {
            // Polyline is the only required field; an empty string passes, and only null is
            // rejected.
            if (Polyline == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "Polyline");
            }
            // The stops and route are optional, so each is validated only when present, and any
            // nested exception propagates.
            if (FromStop != null)
            {
                FromStop.Validate();
            }
            if (LegRoute != null)
            {
                LegRoute.Validate();
            }
            if (ToStop != null)
            {
                ToStop.Validate();
            }
        }
    }
}
