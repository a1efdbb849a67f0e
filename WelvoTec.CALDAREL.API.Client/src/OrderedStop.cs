namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;
    using System.Net.Http;

    /// <summary>
    /// A collection of ordered stops on a route
    /// </summary>
    public partial class OrderedStop
    {
        /// <summary>
        /// Initializes a new instance of the OrderedStop class.
        /// </summary>
        public OrderedStop()
        {
            CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the OrderedStop class.
        /// </summary>
        /// <param name="travelDirection">Travel direction for such stops</param>
        /// <param name="stops">Collection of stops</param>
        public OrderedStop(TravelDirection? travelDirection = default(TravelDirection?), System.Collections.Generic.IList<Stop> stops = default(System.Collections.Generic.IList<Stop>))
        {
            // Both values are optional; Stops keeps the given order, which is the point of this
            // type.
            TravelDirection = travelDirection;
            Stops = stops;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();

        /// <summary>
        /// Gets or sets travel direction for such stops
        /// </summary>
        [JsonProperty(PropertyName = "TravelDirection")]
        public TravelDirection? TravelDirection { get; set; }

        /// <summary>
        /// Gets or sets collection of stops
        /// </summary>
        [JsonProperty(PropertyName = "Stops")]
        public System.Collections.Generic.IList<Stop> Stops { get; set; }

    }
}
