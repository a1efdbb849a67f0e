namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System;
    using System.Net.Http;

    /// <summary>
    /// User-subscribed service updates  for a location
    /// </summary>
    public partial class Favourite
    {
        /// <summary>
        /// Initializes a new instance of the Favourite class.
        /// </summary>
        public Favourite()
        {
            // CustomInit runs last in both constructors so a partial implementation can override
            // defaults after the properties are set.
            CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the Favourite class.
        /// </summary>
        /// <param name="id">Favourite identifier</param>
        /// <param name="title">Favourite title</param>
        /// <param name="favouriteType">Favourite type</param>
        /// <param name="lastUpdatedUtc">Last updated datetime of
        /// favourite</param>
        public Favourite(string id = default(string), string title = default(string), FavouriteType? favouriteType = default(FavouriteType?), System.DateTime? lastUpdatedUtc = default(System.DateTime?))
        {
            // Every argument is optional, so a Favourite built with no arguments has all four
            // properties null.
            Id = id;
            Title = title;
            // FavouriteType is nullable; a missing or unrecognised JSON value leaves it null
            // rather than failing deserialisation.
            FavouriteType = favouriteType;
            // LastUpdatedUtc is nullable, so null means no timestamp was sent, not the minimum
            // date.
            LastUpdatedUtc = lastUpdatedUtc;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();

        /// <summary>
        /// Gets or sets favourite identifier
        /// </summary>
        [JsonProperty(PropertyName = "Id")]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets favourite title
        /// </summary>
        [JsonProperty(PropertyName = "Title")]
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets favourite type
        /// </summary>
        [JsonProperty(PropertyName = "FavouriteType")]
        public FavouriteType? FavouriteType { get; set; }

        /// <summary>
        /// Gets or sets last updated datetime of favourite
        /// </summary>
        [JsonProperty(PropertyName = "LastUpdatedUtc")]
        public System.DateTime? LastUpdatedUtc { get; set; }

    }
}
