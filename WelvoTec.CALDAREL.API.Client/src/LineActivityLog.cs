namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;
    using System.Net.Http;

    /// <summary>
    /// LineActivityLog.
    /// </summary>
    public partial class LineActivityLog
    {
        /// <summary>
        /// Initializes a new instance of the LineActivityLog class.
        /// </summary>
        public LineActivityLog()
        {
            CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the LineActivityLog class.
        /// </summary>
        public LineActivityLog(long? lastUpdatedUtc = default(long?), System.Collections.Generic.IList<string> deletes = default(System.Collections.Generic.IList<string>), System.Collections.Generic.IList<Line> updates = default(System.Collections.Generic.IList<Line>))
        {
            // LastUpdatedUtc is a long cursor, not a DateTime; send it back unchanged to continue
            // from this point.
            LastUpdatedUtc = lastUpdatedUtc;
            // Deletes holds only ids, while Updates holds whole Line objects, and either list may
            // be null.
            Deletes = deletes;
            // Nested Line objects are not validated by this class, since it has no Validate
            // method.
            Updates = updates;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();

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
