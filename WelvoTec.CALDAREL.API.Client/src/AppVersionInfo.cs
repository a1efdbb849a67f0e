namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// Upgrade information for an app version.
    /// </summary>
    public partial class AppVersionInfo
    {
        /// <summary>
        /// Initializes a new instance of the AppVersionInfo class.
        /// </summary>
        public AppVersionInfo()
        {
            CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the AppVersionInfo class.
        /// </summary>
        public AppVersionInfo(string appVersion = default(string), bool updateRequired = default(bool), string message = default(string), bool isPrerelease = default(bool))
        {
            AppVersion = appVersion;
            UpdateRequired = updateRequired;
            Message = message;
            IsPrerelease = isPrerelease;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();

        /// <summary>
        /// The version that was checked.
        /// </summary>
        [JsonProperty(PropertyName = "AppVersion")]
        public string AppVersion { get; set; }

        [JsonProperty(PropertyName = "UpdateRequired")]
        public bool UpdateRequired { get; set; }

        /// <summary>
        /// The message to show when an upgrade is offered or required.
        /// </summary>
        [JsonProperty(PropertyName = "Message")]
        public string Message { get; set; }

        [JsonProperty(PropertyName = "IsPrerelease")]
        public bool IsPrerelease { get; set; }
    }
}
