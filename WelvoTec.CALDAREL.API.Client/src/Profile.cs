namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Contains users location and device preferences
    /// </summary>
    public partial class Profile
    {
        /// <summary>
        /// Initializes a new instance of the Profile class.
        /// </summary>
        public Profile()
        {
            CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the Profile class.
        /// </summary>
        public Profile(string userId = default(string), NotificationPreferences notificationPreferences = default(NotificationPreferences), System.Collections.Generic.IList<Favourite> favourites = default(System.Collections.Generic.IList<Favourite>))
        {
            // All three are optional and may be null; nothing in this class validates the nested
            // objects.
            UserId = userId;
            NotificationPreferences = notificationPreferences;
            // Favourites is stored as given, so a null list stays null.
            Favourites = favourites;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();

        /// <summary>
        /// Gets or sets userId
        /// </summary>
        [JsonProperty(PropertyName = "UserId")]
        public string UserId { get; set; }

        /// <summary>
        /// Gets or sets the users collective notification preferences
        /// </summary>
        [JsonProperty(PropertyName = "NotificationPreferences")]
        public NotificationPreferences NotificationPreferences { get; set; }

        /// <summary>
        /// Gets or sets the users favourites
        /// </summary>
        [JsonProperty(PropertyName = "Favourites")]
        public System.Collections.Generic.IList<Favourite> Favourites { get; set; }
    }
}
