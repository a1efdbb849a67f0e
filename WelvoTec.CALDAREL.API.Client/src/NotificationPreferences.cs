namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Linq;

    /// <summary>
    /// The User's collective notification settings
    /// </summary>
    public partial class NotificationPreferences
    {
        /// <summary>
        /// Initializes a new instance of the NotificationPreferences class.
        /// </summary>
        public NotificationPreferences()
        {
            CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the NotificationPreferences class.
        /// </summary>
        public NotificationPreferences(bool? receivePushNotifications = default(bool?), bool? receiveMarketResearch = default(bool?), ServiceNoticeSeverity? minSeverity = default(ServiceNoticeSeverity?), DaysOfWeek daysOfWeek = default(DaysOfWeek), string fromProperty = default(string), string to = default(string), string appVersion = default(string), string osVersion = default(string))
        {
            // Every setting is optional; null means the preference is unset, which is distinct
            // from false.
            ReceivePushNotifications = receivePushNotifications;
            ReceiveMarketResearch = receiveMarketResearch;
            MinSeverity = minSeverity;
            // DaysOfWeek is not nullable here, so its type decides what default applies when it is
            // not supplied.
            DaysOfWeek = daysOfWeek;
            // FromProperty maps to the JSON name "From"; keep the attribute if the property is
            // renamed.
            FromProperty = fromProperty;
            // From and To are plain strings, with no time-format check in this class.
            To = to;
            AppVersion = appVersion;
            OsVersion = osVersion;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();

        /// <summary>
        /// Gets or sets user has opted in to receive push notifications
        /// </summary>
        [JsonProperty(PropertyName = "ReceivePushNotifications")]
        public bool? ReceivePushNotifications { get; set; }

        /// <summary>
        /// Gets or sets user has opted in to receive marketing research
        /// messages
        /// </summary>
        [JsonProperty(PropertyName = "ReceiveMarketResearch")]
        public bool? ReceiveMarketResearch { get; set; }

        /// <summary>
        /// Gets or sets user has opted in to receive messages
        /// </summary>
        [JsonProperty(PropertyName = "MinSeverity")]
        public ServiceNoticeSeverity? MinSeverity { get; set; }

        /// <summary>
        /// Gets or sets days of week
        /// </summary>
        [JsonProperty(PropertyName = "DaysOfWeek")]
        public DaysOfWeek DaysOfWeek { get; set; }

        /// <summary>
        /// Gets or sets from time, e.g. 16:30:00
        /// </summary>
        [JsonProperty(PropertyName = "From")]
        public string FromProperty { get; set; }

        /// <summary>
        /// Gets or sets to time, e.g. 18:30:00
        /// </summary>
        [JsonProperty(PropertyName = "To")]
        public string To { get; set; }

        /// <summary>
        /// Nullable strings; null means the version is not sent.
        /// </summary>
        [JsonProperty(PropertyName = "AppVersion")]
        public string AppVersion { get; set; }

        [JsonProperty(PropertyName = "OsVersion")]
        public string OsVersion { get; set; }
    }
}
