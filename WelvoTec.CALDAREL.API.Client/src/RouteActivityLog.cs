namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;
    
    /// <summary>
    /// Activity Log for Route model
    /// </summary>
    public partial class RouteActivityLog
    {
        /// <summary>
        /// Initializes a new instance of the RouteActivityLog class.
        /// </summary>
        public RouteActivityLog()
        {
          // This log has no Validate method, so the routes in Updates are not validated unless a
          // caller does it.
          CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the RouteActivityLog class.
        /// </summary>
        /// <param name="lastUpdatedUtc">Datetime of the last updated
        /// record</param>
        /// <param name="deletes">List of ids to be deleted</param>
        /// <param name="updates">List of data to be updated/added</param>
        public RouteActivityLog(long? lastUpdatedUtc = default(long?), IList<string> deletes = default(IList<string>), IList<Route> updates = default(IList<Route>))
        {
            // All fields are optional; a null list should be read as meaning no changes of that
            // kind.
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
        public IList<Route> Updates { get; set; }

    }
}
