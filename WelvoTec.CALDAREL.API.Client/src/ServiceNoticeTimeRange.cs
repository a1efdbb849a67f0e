using Newtonsoft.Json;
using System;

namespace WelvoTec.CALDAREL.API.Client.Models
{
    /// <summary>
    /// A null EndsUtc is allowed; Validate checks nothing, so ranges with EndsUtc before StartsUtc
    /// are accepted.
    /// </summary>
    public class ServiceNoticeTimeRange
    {
        public ServiceNoticeTimeRange() { }

        public ServiceNoticeTimeRange(DateTime startsUtc, DateTime? endsUtc = default(DateTime?))
        {
            StartsUtc = startsUtc;
            EndsUtc = endsUtc;
        }

        /// <summary>
        /// Gets or sets the StartsUtc property.
        /// </summary>
        [JsonProperty(PropertyName = "StartsUtc")]
        public DateTime StartsUtc { get; set; }

        /// <summary>
        /// Gets or sets the EndsUtc property.
        /// </summary>
        [JsonProperty(PropertyName = "EndsUtc")]
        public DateTime? EndsUtc { get; set; }

        /// <summary>
        /// Validate the object.
        /// </summary>
        /// <exception cref="Microsoft.Rest.ValidationException">
        /// Thrown if validation fails
        /// </exception>
        public virtual void Validate()
        {
        }
    }
}
