using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;

namespace WelvoTec.CALDAREL.API.Client.Models
{
    /// <summary>
    /// Lighter form of ServiceNotice without affected services, stops or status; Title and Url are
    /// still required.
    /// </summary>
    public class ServiceNoticeHeader
    {
        public ServiceNoticeHeader() { }

        /// <summary>
        /// Value-type arguments such as startsUtc and overallSeverity always hold a value, so a
        /// missing JSON field leaves its default instead of failing validation.
        /// </summary>
        public ServiceNoticeHeader(int id, ServiceNoticeSeverity overallSeverity, string title, string url, DateTime startsUtc, ServiceAlertCause cause, ServiceAlertEffect effect, DateTime? endsUtc = default(DateTime?), IList<ServiceNoticeTimeRange> timeRanges = default(IList<ServiceNoticeTimeRange>))
        {
            Id = id;
            OverallSeverity = overallSeverity;
            Title = title;
            Url = url;
            StartsUtc = startsUtc;
            EndsUtc = endsUtc;
            Cause = cause;
            Effect = effect;
            TimeRanges = timeRanges;
        }

        /// <summary>
        /// Gets or sets the Id property.
        /// </summary>
        [JsonProperty(PropertyName = "Id")]
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the OverallSeverity property.
        /// </summary>
        [JsonProperty(PropertyName = "OverallSeverity")]
        public ServiceNoticeSeverity OverallSeverity { get; set; }

        /// <summary>
        /// Gets or sets the Title property.
        /// </summary>
        [JsonProperty(PropertyName = "Title")]
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the Url property.
        /// </summary>
        [JsonProperty(PropertyName = "Url")]
        public string Url { get; set; }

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
        /// Gets or sets the Cause property.
        /// </summary>
        [JsonProperty(PropertyName = "Cause")]
        public ServiceAlertCause Cause { get; set; }

        /// <summary>
        /// Gets or sets the Effect property.
        /// </summary>
        [JsonProperty(PropertyName = "Effect")]
        public ServiceAlertEffect Effect { get; set; }

        /// <summary>
        /// Gets or sets the TimeRanges property.
        /// </summary>
        [JsonProperty(PropertyName = "TimeRanges")]
        public IList<ServiceNoticeTimeRange> TimeRanges { get; set; }

        /// <summary>
        /// Validate the object.
        /// </summary>
        /// <exception cref="Microsoft.Rest.ValidationException">
        /// Thrown if validation fails
        /// </exception>
        public virtual void Validate()
        {
            // Title is checked before Url, so when both are null the exception names only Title.
            if (Title == null)
            {
                throw new Microsoft.Rest.ValidationException(Microsoft.Rest.ValidationRules.CannotBeNull, "Title");
            }
            if (Url == null)
            {
                throw new Microsoft.Rest.ValidationException(Microsoft.Rest.ValidationRules.CannotBeNull, "Url");
            }
            // A null TimeRanges list and null entries within it both pass validation.
            if (this.TimeRanges != null)
            {
                foreach (var element in this.TimeRanges)
                {
                    if (element != null)
                    {
                        element.Validate();
                    }
                }
            }
        }
    }
}
