namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;

    public partial class TimetableRouteDirection
    {
        /// <summary>
        /// Initializes a new instance of the TimetableRouteDirection class.
        /// </summary>
        public TimetableRouteDirection()
        {
            CustomInit();
        }
    
        /// <summary>
        /// Initializes a new instance of the TimetableRouteDirection class.
        /// </summary>
        public TimetableRouteDirection(TravelDirection direction, string description = default(string))
        {
            // Direction is a non-nullable enum, so an omitted value keeps the enum's default
            // member.
            Direction = direction;
            Description = description;
            CustomInit();
        }
    
        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();
    
        /// <summary>
        /// The enum is written using the names in TravelDirectionEnumExtension, for example
        /// "Inbound".
        /// </summary>
        [JsonProperty(PropertyName = "Direction")]
        public TravelDirection Direction { get; set; }
    
        /// <summary>
        /// Description is optional, and Validate places no rule on it.
        /// </summary>
        [JsonProperty(PropertyName = "Description")]
        public string Description { get; set; }
    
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
