namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// The push token of a device.
    /// </summary>
    public partial class DeviceToken
    {
        /// <summary>
        /// Initializes a new instance of the DeviceToken class.
        /// </summary>
        public DeviceToken()
        {
            CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the DeviceToken class.
        /// </summary>
        public DeviceToken(string deviceId = default(string), string token = default(string))
        {
            DeviceId = deviceId;
            Token = token;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();

        [JsonProperty(PropertyName = "DeviceId")]
        public string DeviceId { get; set; }

        [JsonProperty(PropertyName = "Token")]
        public string Token { get; set; }
    }
}
