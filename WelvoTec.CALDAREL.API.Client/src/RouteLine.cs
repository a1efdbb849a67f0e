namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    
    /// <summary>
    /// Line belonging to a route
    /// </summary>
    public partial class RouteLine
    {
        /// <summary>
        /// Initializes a new instance of the RouteLine class.
        /// </summary>
        public RouteLine()
        {
          // Both ids default to null here and nothing ever requires them.
          CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the RouteLine class.
        /// </summary>
        /// <param name="routeId">Unique id of the route</param>
        /// <param name="lineId">Unique id of the line</param>
        public RouteLine(string routeId = default(string), string lineId = default(string))
        {
            // Neither id is checked and there is no Validate method, so a RouteLine with null or
            // empty ids is accepted.
            RouteId = routeId;
            LineId = lineId;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();

        /// <summary>
        /// Gets or sets unique id of the route
        /// </summary>
        [JsonProperty(PropertyName = "RouteId")]
        public string RouteId { get; set; }

        /// <summary>
        /// Gets or sets unique id of the line
        /// </summary>
        [JsonProperty(PropertyName = "LineId")]
        public string LineId { get; set; }

    }
}
