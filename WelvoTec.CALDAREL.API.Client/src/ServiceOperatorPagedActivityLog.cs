using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;

namespace WelvoTec.CALDAREL.API.Client.Models
{
    /// <summary>
    /// Paged form of ServiceOperatorActivityLog with Total and Next added; it has no Validate
    /// method, so nothing here is checked.
    /// </summary>
    public class ServiceOperatorPagedActivityLog
    {
        public ServiceOperatorPagedActivityLog() { }

        /// <summary>
        /// Every argument is optional, so an empty page with no Next or Total is valid.
        /// </summary>
        public ServiceOperatorPagedActivityLog(int? total = default(int?), PagedActivityLogNext next = default(PagedActivityLogNext), long? lastUpdatedUtc = default(long?), IList<string> deletes = default(IList<string>), IList<ServiceOperator> updates = default(IList<ServiceOperator>))
        {
            Total = total;
            Next = next;
            // LastUpdatedUtc is a raw long passed through unchanged, as in
            // ServiceOperatorActivityLog.
            LastUpdatedUtc = lastUpdatedUtc;
            Deletes = deletes;
            Updates = updates;
        }

        /// <summary>
        /// Gets or sets the Total property.
        /// </summary>
        [JsonProperty(PropertyName = "Total")]
        public int? Total { get; set; }

        /// <summary>
        /// Gets or sets the Next property.
        /// </summary>
        [JsonProperty(PropertyName = "Next")]
        public PagedActivityLogNext Next { get; set; }

        /// <summary>
        /// Gets or sets the LastUpdatedUtc property.
        /// </summary>
        [JsonProperty(PropertyName = "LastUpdatedUtc")]
        public long? LastUpdatedUtc { get; set; }

        /// <summary>
        /// Gets or sets the Deletes property.
        /// </summary>
        [JsonProperty(PropertyName = "Deletes")]
        public IList<string> Deletes { get; set; }

        /// <summary>
        /// Gets or sets the Updates property.
        /// </summary>
        [JsonProperty(PropertyName = "Updates")]
        public IList<ServiceOperator> Updates { get; set; }
    }
}
