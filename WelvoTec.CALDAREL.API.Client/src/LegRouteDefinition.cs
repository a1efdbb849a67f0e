namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;

    /// <summary>
    /// LegRouteDefinition.
    /// </summary>
    public partial class LegRouteDefinition
    {
        /// <summary>
        /// Initializes a new instance of the LegRouteDefinition class.
        /// </summary>
        public LegRouteDefinition()
        {
            CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the LegRouteDefinition class.
        /// </summary>
        public LegRouteDefinition(Route route = default(Route), string description = default(string), string hexColorCode = default(string))
        {
            // All three values are optional; a null Route is accepted by Validate.
            Route = route;
            Description = description;
            // HexColorCode is a plain string; its format is not checked here.
            HexColorCode = hexColorCode;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();

        /// <summary>
        /// Gets or sets route
        /// </summary>
        [JsonProperty(PropertyName = "Route")]
        public Route Route { get; set; }

        /// <summary>
        /// Gets or sets description
        /// </summary>
        [JsonProperty(PropertyName = "Description")]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the route's hexadecimal color code.  If the route is a
        /// compass route this will be the default route color code.
        /// </summary>
        [JsonProperty(PropertyName = "HexColorCode")]
        public string HexColorCode { get; set; }

        /// <summary>
        /// Validate the object.
        /// </summary>
        /// <exception cref="Microsoft.Rest.ValidationException">
        /// Thrown if validation fails
        /// </exception>
        public virtual void Validate()
        {
            // Only the nested Route is checked, and its ValidationException propagates unchanged.
            if (Route != null)
            {
                Route.Validate();
            }
        }
    }
}
