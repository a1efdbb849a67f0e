namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;
    
    /// <summary>
    /// Activity Log for RouteLine model
    /// </summary>
    public partial class RouteLineActivityLog
    {
        /// <summary>
        /// Initializes a new instance of the RouteLineActivityLog class.
        /// </summary>
        public RouteLineActivityLog()
        {
          // This log has no Validate method; its RouteLine updates are not checked in any case.
          CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the RouteLineActivityLog class.
        /// </summary>
        /// <param name="lastUpdatedUtc">Datetime of the last updated
        /// record</param>
        /// <param name="deletes">List of ids to be deleted</param>
        /// <param name="updates">List of data to be updated/added</param>
        public RouteLineActivityLog(long? lastUpdatedUtc = default(long?), IList<string> deletes = default(IList<string>), IList<RouteLine> updates = default(IList<RouteLine>))
        {
            // LastUpdatedUtc is a nullable long, so the log holds no DateTime, and any unit for
            // this number comes from the service.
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
        public IList<RouteLine> Updates { get; set; }

    }
}
