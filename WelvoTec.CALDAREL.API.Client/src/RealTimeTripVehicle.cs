namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System;
    
    /// <summary>
    /// Vehicle linked to a particular real-time trip
    /// </summary>
    public partial class RealTimeTripVehicle
    {
        /// <summary>
        /// Initializes a new instance of the RealTimeTripVehicle class.
        /// </summary>
        public RealTimeTripVehicle()
        {
          // With no CustomInit body, a stop or vehicle made this way has LastUpdatedAtUtc equal to
          // DateTime.MinValue and null coordinates.
          CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the RealTimeTripVehicle class.
        /// </summary>
        /// <param name="lastUpdatedAtUtc">Last update date and time (UTC)</param>
        /// <param name="lat">Latitude of vehicle position</param>
        /// <param name="lng">Longitude of vehicle position</param>
        public RealTimeTripVehicle(System.DateTime lastUpdatedAtUtc, double? lat = default(double?), double? lng = default(double?))
        {
            // Lat and Lng are nullable and stored without range checks, so a vehicle may carry
            // only one coordinate or values outside -90..90 and -180..180.
            LastUpdatedAtUtc = lastUpdatedAtUtc;
            Lat = lat;
            Lng = lng;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();

        /// <summary>
        /// Gets or sets last update date and time (UTC)
        /// </summary>
        [JsonProperty(PropertyName = "LastUpdatedAtUtc")]
        public System.DateTime LastUpdatedAtUtc { get; set; }

        /// <summary>
        /// Gets or sets latitude of vehicle position
        /// </summary>
        [JsonProperty(PropertyName = "Lat")]
        public double? Lat { get; set; }

        /// <summary>
        /// Gets or sets longitude of vehicle position
        /// </summary>
        [JsonProperty(PropertyName = "Lng")]
        public double? Lng { get; set; }

        /// <summary>
        /// Validate the object.
        /// </summary>
        /// <exception cref="ValidationException">
        /// Thrown if validation fails
        /// </exception>
        public virtual void Validate()
        {
        }
    }
}
