namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;
    using System.Net.Http;

    /// <summary>
    /// LinePagedActivityLog.
    /// </summary>
    public partial class LinePagedActivityLog
    {
        /// <summary>
        /// Initializes a new instance of the LinePagedActivityLog class.
        /// </summary>
        public LinePagedActivityLog()
        {
            CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the LinePagedActivityLog class.
        /// </summary>
        public LinePagedActivityLog(int? total = default(int?), PagedActivityLogNext next = default(PagedActivityLogNext), long? lastUpdatedUtc = default(long?), System.Collections.Generic.IList<string> deletes = default(System.Collections.Generic.IList<string>), System.Collections.Generic.IList<Line> updates = default(System.Collections.Generic.IList<Line>))
        {
            // Total is nullable, so null means no count was sent, not zero.
            Total = total;
            // Next may be null, which can mean there is no further page of the log.
            Next = next;
            // The same cursor rule as LineActivityLog applies: pass the long value back unchanged.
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
        /// Gets or sets total count of lines
        /// </summary>
        [JsonProperty(PropertyName = "Total")]
        public int? Total { get; set; }

        /// <summary>
        /// Gets or sets request parameters to retrieve the next page of the
        /// activity log.
        /// </summary>
        [JsonProperty(PropertyName = "Next")]
        public PagedActivityLogNext Next { get; set; }

        /// <summary>
        /// Gets or sets the cursor which can be passed back to the server to
        /// retrieve the changes after the lastUpdatedUtc value.
        /// </summary>
        [JsonProperty(PropertyName = "LastUpdatedUtc")]
        public long? LastUpdatedUtc { get; set; }

        /// <summary>
        /// Gets or sets the list of line ids that should be deleted
        /// </summary>
        [JsonProperty(PropertyName = "Deletes")]
        public System.Collections.Generic.IList<string> Deletes { get; set; }

        /// <summary>
        /// Gets or sets the list of lines that have been updated
        /// </summary>
        [JsonProperty(PropertyName = "Updates")]
        public System.Collections.Generic.IList<Line> Updates { get; set; }

    }
}
