namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System;
    using System.Net.Http;

    /// <summary>
    /// ILocation.
    /// </summary>
    public partial class ILocation
    {
        /// <summary>
        /// Initializes a new instance of the ILocation class.
        /// </summary>
        public ILocation()
        {
            CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the ILocation class.
        /// </summary>
        public ILocation(string description = default(string), string id = default(string), string landmarkType = default(string), LatLng position = default(LatLng), LocationType? type = default(LocationType?))
        {
            // All five values are optional, so an instance can be built with any subset, including
            // none.
            Description = description;
            Id = id;
            LandmarkType = landmarkType;
            // Position is a separate object and may be null independently of the other fields.
            Position = position;
            Type = type;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();

        [JsonProperty(PropertyName = "Description")]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "Id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "LandmarkType")]
        public string LandmarkType { get; set; }

        [JsonProperty(PropertyName = "Position")]
        public LatLng Position { get; set; }

        /// <summary>
        /// Type is nullable, so an unrecognised or missing value leaves it null.
        /// </summary>
        [JsonProperty(PropertyName = "Type")]
        public LocationType? Type { get; set; }

    }
}
