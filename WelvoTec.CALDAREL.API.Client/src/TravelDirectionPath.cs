namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;

    public partial class TravelDirectionPath
    {
        /// <summary>
        /// Initializes a new instance of the TravelDirectionPath class.
        /// </summary>
        public TravelDirectionPath()
        {
            CustomInit();
        }
    
        /// <summary>
        /// Initializes a new instance of the TravelDirectionPath class.
        /// </summary>
        public TravelDirectionPath(TravelDirection? direction = default(TravelDirection?), string path = default(string))
        {
            // Both fields are optional, and this class has no Validate method.
            Direction = direction;
            Path = path;
            CustomInit();
        }
    
        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();
    
        /// <summary>
        /// Direction is nullable, so an omitted direction is kept apart from every enum member,
        /// including Null.
        /// </summary>
        [JsonProperty(PropertyName = "Direction")]
        public TravelDirection? Direction { get; set; }
    
        [JsonProperty(PropertyName = "Path")]
        public string Path { get; set; }
    }
}
