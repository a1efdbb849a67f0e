namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;
    
    /// <summary>
    /// Activity Log for Region model
    /// </summary>
    public partial class RegionActivityLog
    {
        /// <summary>
        /// Initializes a new instance of the RegionActivityLog class.
        /// </summary>
        public RegionActivityLog()
        {
          // There is no Validate method on this class, so nothing checks the Updates list or the
          // regions it holds.
          CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the RegionActivityLog class.
        /// </summary>
        /// <param name="lastUpdatedUtc">Datetime of the last updated
        /// record</param>
        /// <param name="deletes">List of ids to be deleted</param>
        /// <param name="updates">List of data to be updated/added</param>
        public RegionActivityLog(long? lastUpdatedUtc = default(long?), IList<string> deletes = default(IList<string>), IList<Region> updates = default(IList<Region>))
        {
            // All three values are optional, so a log may arrive with null Deletes or Updates;
            // callers must treat null as an empty change set.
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
