namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;

    public partial class TimetableStopParent
    {
        /// <summary>
        /// Initializes a new instance of the TimetableStopParent class.
        /// </summary>
        public TimetableStopParent()
        {
            CustomInit();
        }
    
        /// <summary>
        /// Initializes a new instance of the TimetableStopParent class.
        /// </summary>
        public TimetableStopParent(string id = default(string), string description = default(string), LatLng position = default(LatLng))
        {
            // All fields are optional, and this class defines no Validate method, so its contents
            // are never checked.
            Id = id;
            Description = description;
            Position = position;
            CustomInit();
        }
    
        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();
    
        [JsonProperty(PropertyName = "Id")]
        public string Id { get; set; }
    
        [JsonProperty(PropertyName = "Description")]
        public string Description { get; set; }
    
        /// <summary>
        /// Position may be null.
        /// </summary>
        [JsonProperty(PropertyName = "Position")]
        public LatLng Position { get; set; }
    }
}
