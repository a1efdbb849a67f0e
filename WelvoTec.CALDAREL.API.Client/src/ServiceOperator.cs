using Newtonsoft.Json;

namespace WelvoTec.CALDAREL.API.Client.Models
{
    /// <summary>
    /// Every field is optional, and there is no Validate method, so an operator with only some
    /// fields set is accepted.
    /// </summary>
    public class ServiceOperator
    {
        public ServiceOperator() { }

        public ServiceOperator(int? id = default(int?), string name = default(string), string url = default(string))
        {
            Id = id;
            Name = name;
            Url = url;
        }

        /// <summary>
        /// Gets or sets the Id property.
        /// </summary>
        [JsonProperty(PropertyName = "Id")]
        public int? Id { get; set; }

        /// <summary>
        /// Gets or sets the Name property.
        /// </summary>
        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the Url property.
        /// </summary>
        [JsonProperty(PropertyName = "Url")]
        public string Url { get; set; }

    }
}
