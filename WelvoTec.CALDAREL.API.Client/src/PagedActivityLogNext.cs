namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Net.Http;

    /// <summary>
    /// PagedActivityLogNext.
    /// </summary>
    public partial class PagedActivityLogNext
    {
        /// <summary>
        /// Initializes a new instance of the PagedActivityLogNext class.
        /// </summary>
        public PagedActivityLogNext()
        {
            CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the PagedActivityLogNext class.
        /// </summary>
        public PagedActivityLogNext(int? skip = default(int?), int? take = default(int?))
        {
            // Skip and Take are nullable; null means the server applies its own value, which
            // differs from 0.
            Skip = skip;
            Take = take;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();

        /// <summary>
        /// Gets or sets number of records to skip
        /// </summary>
        [JsonProperty(PropertyName = "Skip")]
        public int? Skip { get; set; }

        /// <summary>
        /// Gets or sets number of records to retrieve
        /// </summary>
        [JsonProperty(PropertyName = "Take")]
        public int? Take { get; set; }

    }
}
