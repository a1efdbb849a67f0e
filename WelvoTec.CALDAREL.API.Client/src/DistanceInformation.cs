namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// The distance to a nearby stop.
    /// </summary>
    public partial class DistanceInformation
    {
        /// <summary>
        /// Initializes a new instance of the DistanceInformation class.
        /// </summary>
        public DistanceInformation()
        {
            CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the DistanceInformation class.
        /// </summary>
        public DistanceInformation(double distanceM = default(double))
        {
            DistanceM = distanceM;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();

        /// <summary>
        /// Distance in metres.
        /// </summary>
        [JsonProperty(PropertyName = "DistanceM")]
        public double DistanceM { get; set; }

        /// <summary>
        /// Validate the object. Nothing in it is required.
        /// </summary>
        public virtual void Validate()
        {
        }
    }
}
