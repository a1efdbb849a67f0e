using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;

namespace WelvoTec.CALDAREL.API.Client.Models
{
    /// <summary>
    /// Has no Validate method; Deletes holds plain strings, while Updates holds full operator
    /// records.
    /// </summary>
    public class ServiceOperatorActivityLog
    {
        public ServiceOperatorActivityLog() { }

        /// <summary>
        /// LastUpdatedUtc is a long, not a DateTime, so it is passed through as a raw number
        /// without conversion.
        /// </summary>
        public ServiceOperatorActivityLog(long? lastUpdatedUtc = default(long?), IList<string> deletes = default(IList<string>), IList<ServiceOperator> updates = default(IList<ServiceOperator>))
        {
            LastUpdatedUtc = lastUpdatedUtc;
            Deletes = deletes;
            Updates = updates;
        }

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
