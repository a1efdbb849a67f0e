/*
 * Holds one optional string per travel direction, with a property for each of the fifteen
 * TravelDirection members that TravelDirectionEnumExtension serializes, under JSON names equal to
 * those serialized strings. Every constructor parameter is optional and defaults to null. The type
 * defines no Validate method, so any mix of null and set members is accepted.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;

    public partial class TimetableTimetableDirections
    {
        /// <summary>
        /// Initializes a new instance of the TimetableTimetableDirections class.
        /// </summary>
        public TimetableTimetableDirections()
        {
            // Both constructors end with this hook; by C# partial-method rules the call does
            // nothing when no body is declared for CustomInit.
            CustomInit();
        }
    
        /// <summary>
        /// Initializes a new instance of the TimetableTimetableDirections class.
        /// </summary>
        public TimetableTimetableDirections(string north = default(string), string south = default(string), string east = default(string), string west = default(string), string inbound = default(string), string outbound = default(string), string inward = default(string), string outward = default(string), string upward = default(string), string downward = default(string), string clockwise = default(string), string counterclockwise = default(string), string direction1 = default(string), string direction2 = default(string), string nullProperty = default(string))
        {
            // Fifteen optional parameters all of type string; a positional call that skips one
            // shifts every later value onto the wrong direction, so named arguments are the
            // clearer way to call this constructor.
            North = north;
            South = south;
            East = east;
            West = west;
            Inbound = inbound;
            Outbound = outbound;
            Inward = inward;
            Outward = outward;
            Upward = upward;
            Downward = downward;
            Clockwise = clockwise;
            Counterclockwise = counterclockwise;
            Direction1 = direction1;
            Direction2 = direction2;
            NullProperty = nullProperty;
            CustomInit();
        }
    
        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();
    
        [JsonProperty(PropertyName = "North")]
        public string North { get; set; }
    
        [JsonProperty(PropertyName = "South")]
        public string South { get; set; }
    
        [JsonProperty(PropertyName = "East")]
        public string East { get; set; }
    
        [JsonProperty(PropertyName = "West")]
        public string West { get; set; }
    
        [JsonProperty(PropertyName = "Inbound")]
        public string Inbound { get; set; }
    
        [JsonProperty(PropertyName = "Outbound")]
        public string Outbound { get; set; }
    
        [JsonProperty(PropertyName = "Inward")]
        public string Inward { get; set; }
    
        [JsonProperty(PropertyName = "Outward")]
        public string Outward { get; set; }
    
        [JsonProperty(PropertyName = "Upward")]
        public string Upward { get; set; }
    
        [JsonProperty(PropertyName = "Downward")]
        public string Downward { get; set; }
    
        [JsonProperty(PropertyName = "Clockwise")]
        public string Clockwise { get; set; }
    
        [JsonProperty(PropertyName = "Counterclockwise")]
        public string Counterclockwise { get; set; }
    
        [JsonProperty(PropertyName = "Direction1")]
        public string Direction1 { get; set; }
    
        [JsonProperty(PropertyName = "Direction2")]
        public string Direction2 { get; set; }
    
        /// <summary>
        /// The C# member is NullProperty but the JSON name is "Null", which is the string
        /// TravelDirection.Null serializes to, so the JSON keys line up one-to-one with the enum's
        /// serialized values.
        /// </summary>
        [JsonProperty(PropertyName = "Null")]
        public string NullProperty { get; set; }
    }
}
