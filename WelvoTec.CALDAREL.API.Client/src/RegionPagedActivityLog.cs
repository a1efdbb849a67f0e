namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;
    
    /// <summary>
    /// Activity Log for Region model with pagination
    /// </summary>
    public partial class RegionPagedActivityLog
    {
        /// <summary>
        /// Initializes a new instance of the RegionPagedActivityLog class.
        /// </summary>
        public RegionPagedActivityLog()
        {
          // Total, Next, LastUpdatedUtc and both lists all start out null when this constructor is
          // used.
          CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the RegionPagedActivityLog class.
        /// </summary>
        /// <param name="total">Total number of records</param>
        /// <param name="next">Reference of next page</param>
        /// <param name="lastUpdatedUtc">Datetime of the last updated
        /// record</param>
        /// <param name="deletes">List of ids to be deleted</param>
        /// <param name="updates">List of data to be updated/added</param>
        public RegionPagedActivityLog(int? total = default(int?), PagedActivityLogNext next = default(PagedActivityLogNext), long? lastUpdatedUtc = default(long?), IList<string> deletes = default(IList<string>), IList<Region> updates = default(IList<Region>))
        {
            // Every field is optional; a null Next is the only value here that can mark the last
            // page, and Total is nullable, so it may be absent.
            Total = total;
            Next = next;
            LastUpdatedUtc = lastUpdatedUtc;
            Deletes = deletes;
            Updates = updates;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();

        /// <summary>
        /// Gets or sets total number of records
        /// </summary>
        [JsonProperty(PropertyName = "Total")]
        public int? Total { get; set; }

        /// <summary>
        /// Gets or sets reference of next page
        /// </summary>
        [JsonProperty(PropertyName = "Next")]
        public PagedActivityLogNext Next { get; set; }

        /// <summary>
        /// Gets or sets datetime of the last updated record
        /// </summary>
        [JsonProperty(PropertyName = "LastUpdatedUtc")]
        public long? LastUpdatedUtc { get; set; }

        /// <summary>
        /// Gets or sets list of ids to be deleted
        /// </summary>
        [JsonProperty(PropertyName = "Deletes")]
        public IList<string> Deletes { get; set; }

        /// <summary>
        /// Gets or sets list of data to be updated/added
        /// </summary>
        [JsonProperty(PropertyName = "Updates")]
        public IList<Region> Updates { get; set; }

    }
}
