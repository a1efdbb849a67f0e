namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// A service that a service notice affects.
    /// </summary>
    public partial class AffectedService
    {
        /// <summary>
        /// Initializes a new instance of the AffectedService class.
        /// </summary>
        public AffectedService()
        {
            CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the AffectedService class.
        /// </summary>
        public AffectedService(string routeLineIdentifier = default(string), ServiceNoticeSeverity? severity = default(ServiceNoticeSeverity?))
        {
            RouteLineIdentifier = routeLineIdentifier;
            Severity = severity;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();

        [JsonProperty(PropertyName = "RouteLineIdentifier")]
        public string RouteLineIdentifier { get; set; }

        /// <summary>
        /// Gets or sets Severity. Possible values include: 'Major', 'Minor',
        /// 'Informative', 'Maintenance'
        /// </summary>
        [JsonProperty(PropertyName = "Severity")]
        public ServiceNoticeSeverity? Severity { get; set; }

        /// <summary>
        /// Validate the object. Nothing in it is required.
        /// </summary>
        public virtual void Validate()
        {
        }
    }
}
