namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// The fares of an itinerary.
    /// </summary>
    public partial class Fare
    {
        /// <summary>
        /// Initializes a new instance of the Fare class.
        /// </summary>
        public Fare()
        {
            CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the Fare class.
        /// </summary>
        public Fare(System.Collections.Generic.IList<FareDetail> fares = default(System.Collections.Generic.IList<FareDetail>))
        {
            Fares = fares;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();

        /// <summary>
        /// One entry per fare kind, e.g. the adult card fare.
        /// </summary>
        [JsonProperty(PropertyName = "Fares")]
        public System.Collections.Generic.IList<FareDetail> Fares { get; set; }

        /// <summary>
        /// Validate the object. Nothing in it is required.
        /// </summary>
        public virtual void Validate()
        {
        }
    }
}
