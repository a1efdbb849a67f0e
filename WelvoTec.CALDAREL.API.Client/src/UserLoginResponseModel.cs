namespace WelvoTec.CALDAREL.API.Client.Models
{
    using System;
    using Newtonsoft.Json;

    /// <summary>
    /// Defines the UserLoginResponseModel model class.
    /// </summary>
    public class UserLoginResponseModel
    {
        /// <summary>
        /// Initializes a new instance of  the <see cref="UserLoginResponseModel">UserLoginResponseModel</see>
        /// class.
        /// </summary>
        public UserLoginResponseModel() { }

        /// <summary>
        /// Initializes a new instance of  the <see cref="UserLoginResponseModel">UserLoginResponseModel</see>
        /// class.
        /// </summary>
        public UserLoginResponseModel(string accessToken = default(string), int? expiresIn = default(int?), string refreshToken = default(string), string username = default(string), DateTime? issued = default(DateTime?), DateTime? expires = default(DateTime?))
        {
            // The parameterless constructor leaves ExpiresIn null; because its setter is private,
            // this constructor or JSON deserialization are the ways it gets a value.
            AccessToken = accessToken;
            ExpiresIn = expiresIn;
            RefreshToken = refreshToken;
            Username = username;
            Issued = issued;
            Expires = expires;
        }

        /// <summary>
        /// Gets or sets accessToken
        /// </summary>
        [JsonProperty(PropertyName = "access_token")]
        public string AccessToken { get; set; }

        /// <summary>
        /// Gets expiresIn
        /// </summary>
        [JsonProperty(PropertyName = "expires_in")]
        public int? ExpiresIn { get; private set; }

        /// <summary>
        /// Gets or sets refreshToken
        /// </summary>
        [JsonProperty(PropertyName = "refresh_token")]
        public string RefreshToken { get; set; }

        /// <summary>
        /// Gets or sets username
        /// </summary>
        [JsonProperty(PropertyName = "username")]
        public string Username { get; set; }

        /// <summary>
        /// Gets or sets issued
        /// </summary>
        [JsonProperty(PropertyName = ".issued")]
        public DateTime? Issued { get; set; }

        /// <summary>
        /// Gets or sets expires
        /// </summary>
        [JsonProperty(PropertyName = ".expires")]
        public DateTime? Expires { get; set; }
    }
}
