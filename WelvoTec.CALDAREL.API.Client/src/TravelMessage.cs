namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;
    using System;

    public partial class TravelMessage
    {
        /// <summary>
        /// Initializes a new instance of the TravelMessage class.
        /// </summary>
        public TravelMessage()
        {
            CustomInit();
        }
    
        /// <summary>
        /// Initializes a new instance of the TravelMessage class.
        /// </summary>
        public TravelMessage(PlanMessagingType? type = default(PlanMessagingType?), string title = default(string), string description = default(string), string url = default(string))
        {
            // All four fields are optional, and this class has no Validate method.
            Type = type;
            Title = title;
            Description = description;
            Url = url;
            CustomInit();
        }
    
        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();
    
        /// <summary>
        /// Type is nullable, so an absent type stays null rather than taking the enum's default.
        /// </summary>
        [JsonProperty(PropertyName = "Type")]
        public PlanMessagingType? Type { get; set; }
    
        [JsonProperty(PropertyName = "Title")]
        public string Title { get; set; }
    
        [JsonProperty(PropertyName = "Description")]
        public string Description { get; set; }
    
        [JsonProperty(PropertyName = "Url")]
        public string Url { get; set; }
    }
}
