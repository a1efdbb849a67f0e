namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Net.Http;

    /// <summary>
    /// JourneyEnquiry.
    /// </summary>
    public partial class JourneyEnquiry
    {
        /// <summary>
        /// Initializes a new instance of the JourneyEnquiry class.
        /// </summary>
        public JourneyEnquiry()
        {
            CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the JourneyEnquiry class.
        /// </summary>
        public JourneyEnquiry(ILocation endLocation = default(ILocation), System.Collections.Generic.IList<FareType?> fareTypes = default(System.Collections.Generic.IList<FareType?>), int? maximumWalkingDistance = default(int?), System.DateTime? searchDateTimeUtc = default(System.DateTime?), System.Collections.Generic.IList<ServiceType?> serviceTypes = default(System.Collections.Generic.IList<ServiceType?>), ILocation startLocation = default(ILocation), TimeMode? timeSearchMode = default(TimeMode?), System.Collections.Generic.IList<VehicleType?> transportModes = default(System.Collections.Generic.IList<VehicleType?>), WalkSpeed? walkingSpeed = default(WalkSpeed?))
        {
            // Every filter is optional; a null list or value means that criterion is left out of
            // the request.
            EndLocation = endLocation;
            // The list holds nullable FareType entries, so individual elements may themselves be
            // null.
            FareTypes = fareTypes;
            // MaximumWalkingDistance is nullable; null means no limit is sent, which differs from
            // 0.
            MaximumWalkingDistance = maximumWalkingDistance;
            // Nullable, so null means no search time is sent.
            SearchDateTimeUtc = searchDateTimeUtc;
            ServiceTypes = serviceTypes;
            StartLocation = startLocation;
            // TimeSearchMode is nullable, so a null mode is distinct from any named mode.
            TimeSearchMode = timeSearchMode;
            TransportModes = transportModes;
            WalkingSpeed = walkingSpeed;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();

        /// <summary>
        /// Gets or sets destination
        /// </summary>
        [JsonProperty(PropertyName = "EndLocation")]
        public ILocation EndLocation { get; set; }

        /// <summary>
        /// Gets or sets filter by fare types
        /// </summary>
        [JsonProperty(PropertyName = "FareTypes")]
        public System.Collections.Generic.IList<FareType?> FareTypes { get; set; }

        /// <summary>
        /// Gets or sets maximum walking distance (in metres)
        /// </summary>
        [JsonProperty(PropertyName = "MaximumWalkingDistance")]
        public int? MaximumWalkingDistance { get; set; }

        /// <summary>
        /// Gets or sets requested start or arrival time (UTC)
        /// </summary>
        [JsonProperty(PropertyName = "SearchDateTimeUtc")]
        public System.DateTime? SearchDateTimeUtc { get; set; }

        /// <summary>
        /// Gets or sets filter by service types
        /// </summary>
        [JsonProperty(PropertyName = "ServiceTypes")]
        public System.Collections.Generic.IList<ServiceType?> ServiceTypes { get; set; }

        /// <summary>
        /// Gets or sets origin
        /// </summary>
        [JsonProperty(PropertyName = "StartLocation")]
        public ILocation StartLocation { get; set; }

        /// <summary>
        /// Gets or sets time mode
        /// </summary>
        [JsonProperty(PropertyName = "TimeSearchMode")]
        public TimeMode? TimeSearchMode { get; set; }

        /// <summary>
        /// Gets or sets filter by vehicle type e.g. Bus
        /// </summary>
        [JsonProperty(PropertyName = "TransportModes")]
        public System.Collections.Generic.IList<VehicleType?> TransportModes { get; set; }

        /// <summary>
        /// Gets or sets speed of walking
        /// </summary>
        [JsonProperty(PropertyName = "WalkingSpeed")]
        public WalkSpeed? WalkingSpeed { get; set; }

    }
}
