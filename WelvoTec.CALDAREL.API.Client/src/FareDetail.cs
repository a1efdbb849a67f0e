namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// One fare of an itinerary.
    /// </summary>
    public partial class FareDetail
    {
        /// <summary>
        /// Initializes a new instance of the FareDetail class.
        /// </summary>
        public FareDetail()
        {
            CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the FareDetail class.
        /// </summary>
        public FareDetail(string name = default(string), double price = default(double))
        {
            Name = name;
            Price = price;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();

        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "Price")]
        public double Price { get; set; }
    }
}
