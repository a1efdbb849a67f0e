namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Net.Http;

    /// <summary>
    /// LatLng.
    /// </summary>
    public partial class LatLng
    {
        /// <summary>
        /// Initializes a new instance of the LatLng class.
        /// </summary>
        public LatLng()
        {
            CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the LatLng class.
        /// </summary>
        public LatLng(double? lat = default(double?), double? lng = default(double?))
        {
            // Both coordinates are nullable and independent; a LatLng may hold only one, or
            // neither.
            Lat = lat;
            Lng = lng;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();

        /// <summary>
        /// Null means the coordinate was absent, which is distinct from 0.0, a valid coordinate.
        /// </summary>
        [JsonProperty(PropertyName = "Lat")]
        public double? Lat { get; set; }

        [JsonProperty(PropertyName = "Lng")]
        public double? Lng { get; set; }

    }
}
