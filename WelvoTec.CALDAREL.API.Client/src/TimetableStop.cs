/*
 * Carries a stop's identifiers, description, platform, zone, suburb, airport-zone flag, position
 * and optional parent for JSON exchange through Newtonsoft.Json. AirportZone is the only required
 * constructor parameter; every other member defaults to null. Validate has an empty body, so no
 * member is checked, Position and Parent included.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;

    public partial class TimetableStop
    {
        /// <summary>
        /// Initializes a new instance of the TimetableStop class.
        /// </summary>
        public TimetableStop()
        {
            // Both constructors end with this hook; by C# partial-method rules the call does
            // nothing when no body is declared for CustomInit.
            CustomInit();
        }
    
        /// <summary>
        /// Initializes a new instance of the TimetableStop class.
        /// </summary>
        public TimetableStop(bool airportZone, string id = default(string), string stopId = default(string), string description = default(string), string platform = default(string), string zone = default(string), string suburb = default(string), LatLng position = default(LatLng), TimetableStopParent parent = default(TimetableStopParent))
        {
            Id = id;
            StopId = stopId;
            Description = description;
            Platform = platform;
            Zone = zone;
            Suburb = suburb;
            AirportZone = airportZone;
            Position = position;
            Parent = parent;
            CustomInit();
        }
    
        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();
    
        /// <summary>
        /// Id and StopId are separate strings, nothing in this class links them, and neither is
        /// checked.
        /// </summary>
        [JsonProperty(PropertyName = "Id")]
        public string Id { get; set; }
    
        [JsonProperty(PropertyName = "StopId")]
        public string StopId { get; set; }
    
        [JsonProperty(PropertyName = "Description")]
        public string Description { get; set; }
    
        [JsonProperty(PropertyName = "Platform")]
        public string Platform { get; set; }
    
        [JsonProperty(PropertyName = "Zone")]
        public string Zone { get; set; }
    
        [JsonProperty(PropertyName = "Suburb")]
        public string Suburb { get; set; }
    
        /// <summary>
        /// Non-nullable, so a stop whose JSON omits this value reads as false.
        /// </summary>
        [JsonProperty(PropertyName = "AirportZone")]
        public bool AirportZone { get; set; }
    
        [JsonProperty(PropertyName = "Position")]
        public LatLng Position { get; set; }
    
        /// <summary>
        /// Holds a TimetableStopParent with its own id, description and position; it is not
        /// validated here.
        /// </summary>
        [JsonProperty(PropertyName = "Parent")]
        public TimetableStopParent Parent { get; set; }
    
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
