using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;

namespace WelvoTec.CALDAREL.API.Client.Models
{
    /// <summary>
    /// Full notice with the services and stops it affects; Title and Url are required, and Validate
    /// also checks each non-null nested element.
    /// </summary>
    public class ServiceNotice
    {
        public ServiceNotice() { }

        /// <summary>
        /// StartsUtc, OverallSeverity, Status, Cause and Effect are value types, so they always
        /// hold a value; a missing JSON field leaves its default rather than failing.
        /// </summary>
        public ServiceNotice(DateTime startsUtc, int id, ServiceNoticeSeverity overallSeverity, ServiceNoticePublishStatus status, string title, string url, ServiceAlertCause cause, ServiceAlertEffect effect, IList<AffectedService> affectedServices = default(IList<AffectedService>), IList<AffectedStop> affectedStops = default(IList<AffectedStop>), DateTime? endsUtc = default(DateTime?), IList<ServiceNoticeTimeRange> timeRanges = default(IList<ServiceNoticeTimeRange>))
        {
            AffectedServices = affectedServices;
            // AffectedStops has a private setter, so after construction it can only be set here or
            // by the JSON reader.
            AffectedStops = affectedStops;
            StartsUtc = startsUtc;
            EndsUtc = endsUtc;
            Id = id;
            OverallSeverity = overallSeverity;
            Status = status;
            Title = title;
            Url = url;
            Cause = cause;
            Effect = effect;
            TimeRanges = timeRanges;
        }

        /// <summary>
        /// Gets or sets the AffectedService property.
        /// </summary>
        [JsonProperty(PropertyName = "AffectedServices")]
        public IList<AffectedService> AffectedServices { get; set; }

        /// <summary>
        /// Gets the AffectedStops property.
        /// </summary>
        [JsonProperty(PropertyName = "AffectedStops")]
        public IList<AffectedStop> AffectedStops { get; private set; }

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
        /// Gets or sets the Status property.
        /// </summary>
        [JsonProperty(PropertyName = "Status")]
        public ServiceNoticePublishStatus Status { get; set; }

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
            // Only null is rejected; an empty Title or Url passes.
            if (Title == null)
            {
                throw new Microsoft.Rest.ValidationException(Microsoft.Rest.ValidationRules.CannotBeNull, "Title");
            }
            if (Url == null)
            {
                throw new Microsoft.Rest.ValidationException(Microsoft.Rest.ValidationRules.CannotBeNull, "Url");
            }
            // A null list is accepted, and null entries inside a list are skipped rather than
            // reported.
            if (this.AffectedServices != null)
            {
                foreach (var element in this.AffectedServices)
                {
                    if (element != null)
                    {
                        element.Validate();
                    }
                }
            }
            if (this.AffectedStops != null)
            {
                foreach (var element1 in this.AffectedStops)
                {
                    if (element1 != null)
                    {
                        element1.Validate();
                    }
                }
            }
            // A null TimeRanges list is accepted and null ranges inside it are skipped.
            if (this.TimeRanges != null)
            {
                foreach (var element2 in this.TimeRanges)
                {
                    if (element2 != null)
                    {
                        element2.Validate();
                    }
                }
            }
        }
    }
}
