using Newtonsoft.Json;

namespace WelvoTec.CALDAREL.API.Client.Models
{
    /// <summary>
    /// Every field is optional and there is no Validate method, so a partial alert is accepted.
    /// </summary>
    public class SiteAlert
    {
        public SiteAlert() { }

        /// <summary>
        /// Severity and BootstrapClassName are nullable, so a missing JSON value stays null instead
        /// of becoming the first enum member.
        /// </summary>
        public SiteAlert(int? id = default(int?), string title = default(string), string body = default(string), ServiceNoticeSeverity? severity = default(ServiceNoticeSeverity?), SiteAlertClassName? bootstrapClassName = default(SiteAlertClassName?))
        {
            Id = id;
            Title = title;
            Body = body;
            Severity = severity;
            BootstrapClassName = bootstrapClassName;
        }

        /// <summary>
        /// Gets or sets the Id property.
        /// </summary>
        [JsonProperty(PropertyName = "Id")]
        public int? Id { get; set; }

        /// <summary>
        /// Gets or sets the Title property.
        /// </summary>
        [JsonProperty(PropertyName = "Title")]
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the Body property.
        /// </summary>
        [JsonProperty(PropertyName = "Body")]
        public string Body { get; set; }

        /// <summary>
        /// Gets or sets the Severity property.
        /// </summary>
        [JsonProperty(PropertyName = "Severity")]
        public ServiceNoticeSeverity? Severity { get; set; }

        /// <summary>
        /// Gets or sets the BootstrapClassName property.
        /// </summary>
        [JsonProperty(PropertyName = "BootstrapClassName")]
        public SiteAlertClassName? BootstrapClassName { get; set; }

    }
}
