namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    
    /// <summary>
    /// Service noice linked to a region with notified info
    /// </summary>
    public partial class RegionServiceNoticeWithNotifyInfo
    {
        /// <summary>
        /// Initializes a new instance of the
        /// RegionServiceNoticeWithNotifyInfo class.
        /// </summary>
        public RegionServiceNoticeWithNotifyInfo()
        {
          // This class has the same fields as RegionServiceNotice plus Notify and NotifyAt, but it
          // does not derive from it, so changes to one are not carried over to the other.
          CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the
        /// RegionServiceNoticeWithNotifyInfo class.
        /// </summary>
        /// <param name="startsUtc">Time when the service notice starts
        /// (UTC)</param>
        /// <param name="id">Unique ID of service notice</param>
        /// <param name="title">Title of service notice</param>
        /// <param name="url">Relative URL of service notice</param>
        /// <param name="severity">Severity level of service notice.
        /// Possible values are
        /// &lt;p&gt;* &lt;code&gt;Announcement&lt;/code&gt; *
        /// &lt;code&gt;Minor&lt;/code&gt; * &lt;code&gt;Major&lt;/code&gt;.
        /// Possible values include: 'Announcement', 'Minor', 'Major'</param>
        /// <param name="cause">Cause of service notice. Possible values
        /// include:
        /// &lt;p&gt;* &lt;code&gt;UnknownCause&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;OtherCause&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;TechnicalProblem&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;Strike&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;Demonstration&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;Accident&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;Holiday&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;Weather&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;Maintenance&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;Construction&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;PoliceActivity&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;MedicalEmergency&lt;/code&gt;
        /// &lt;p&gt;. Possible values include: 'UnknownCause', 'OtherCause',
        /// 'TechnicalProblem', 'Strike', 'Demonstration', 'Accident',
        /// 'Holiday', 'Weather', 'Maintenance', 'Construction',
        /// 'PoliceActivity', 'MedicalEmergency'</param>
        /// <param name="effect">Effect of service notice. Possible values
        /// include:
        /// &lt;p&gt;* &lt;code&gt;UnknownEffect&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;ShortenedRoute&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;DetourRoute&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;SkippedStops&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;AlteredStops&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;NoService&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;ReducedService&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;Disruption&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;OtherEffect&lt;/code&gt;. Possible values include:
        /// 'OtherEffect', 'UnknownEffect', 'ShortenedRoute', 'DetourRoute',
        /// 'SkippedStops', 'AlteredStops', 'NoService', 'ReducedService',
        /// 'Disruption'</param>
        /// <param name="notify">Notify flag</param>
        /// <param name="notifyAt">Notification time</param>
        /// <param name="affectedRoutes">List of affected routes</param>
        /// <param name="affectedStops">List of affected stops</param>
        /// <param name="endsUtc">Time when the service notice ends (UTC)</param>
        /// <param name="description">Description of service notice</param>
        /// <param name="timeRanges">Time range of the service notice</param>
        public RegionServiceNoticeWithNotifyInfo(System.DateTime startsUtc, int id, string title, string url, ServiceNoticeSeverity severity, ServiceAlertCause cause, ServiceAlertEffect effect, bool? notify = default(bool?), System.DateTime? notifyAt = default(System.DateTime?), IList<AffectedRoute> affectedRoutes = default(IList<AffectedRoute>), IList<AffectedStop> affectedStops = default(IList<AffectedStop>), System.DateTime? endsUtc = default(System.DateTime?), string description = default(string), IList<ServiceNoticeTimeRange> timeRanges = default(IList<ServiceNoticeTimeRange>))
        {
            // Notify and NotifyAt are both optional and set independently, so a notice can have a
            // time with no flag or a flag with no time.
            Notify = notify;
            NotifyAt = notifyAt;
            AffectedRoutes = affectedRoutes;
            AffectedStops = affectedStops;
            StartsUtc = startsUtc;
            EndsUtc = endsUtc;
            Id = id;
            Title = title;
            Description = description;
            Url = url;
            Severity = severity;
            Cause = cause;
            Effect = effect;
            TimeRanges = timeRanges;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();

        /// <summary>
        /// Gets or sets notify flag
        /// </summary>
        [JsonProperty(PropertyName = "Notify")]
        public bool? Notify { get; set; }

        /// <summary>
        /// Gets or sets notification time
        /// </summary>
        [JsonProperty(PropertyName = "NotifyAt")]
        public System.DateTime? NotifyAt { get; set; }

        /// <summary>
        /// Gets or sets list of affected routes
        /// </summary>
        [JsonProperty(PropertyName = "AffectedRoutes")]
        public IList<AffectedRoute> AffectedRoutes { get; set; }

        /// <summary>
        /// Gets or sets list of affected stops
        /// </summary>
        [JsonProperty(PropertyName = "AffectedStops")]
        public IList<AffectedStop> AffectedStops { get; set; }

        /// <summary>
        /// Gets or sets time when the service notice starts (UTC)
        /// </summary>
        [JsonProperty(PropertyName = "StartsUtc")]
        public System.DateTime StartsUtc { get; set; }

        /// <summary>
        /// Gets or sets time when the service notice ends (UTC)
        /// </summary>
        [JsonProperty(PropertyName = "EndsUtc")]
        public System.DateTime? EndsUtc { get; set; }

        /// <summary>
        /// Gets or sets unique ID of service notice
        /// </summary>
        [JsonProperty(PropertyName = "Id")]
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets title of service notice
        /// </summary>
        [JsonProperty(PropertyName = "Title")]
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets description of service notice
        /// </summary>
        [JsonProperty(PropertyName = "Description")]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets relative URL of service notice
        /// </summary>
        [JsonProperty(PropertyName = "Url")]
        public string Url { get; set; }

        /// <summary>
        /// Gets or sets severity level of service notice. Possible values are
        /// &lt;p&gt;* &lt;code&gt;Announcement&lt;/code&gt;
        /// &lt;code&gt;Minor&lt;/code&gt; * &lt;code&gt;Major&lt;/code&gt;.
        /// Possible values include: 'Announcement', 'Minor', 'Major'
        /// </summary>
        [JsonProperty(PropertyName = "Severity")]
        public ServiceNoticeSeverity Severity { get; set; }

        /// <summary>
        /// Gets or sets cause of service notice. Possible values include:
        /// &lt;p&gt;* &lt;code&gt;UnknownCause&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;OtherCause&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;TechnicalProblem&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;Strike&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;Demonstration&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;Accident&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;Holiday&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;Weather&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;Maintenance&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;Construction&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;PoliceActivity&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;MedicalEmergency&lt;/code&gt;
        /// &lt;p&gt;. Possible values include: 'UnknownCause', 'OtherCause',
        /// 'TechnicalProblem', 'Strike', 'Demonstration', 'Accident',
        /// 'Holiday', 'Weather', 'Maintenance', 'Construction',
        /// 'PoliceActivity', 'MedicalEmergency'
        /// </summary>
        [JsonProperty(PropertyName = "Cause")]
        public ServiceAlertCause Cause { get; set; }

        /// <summary>
        /// Gets or sets effect of service notice. Possible values include:
        /// &lt;p&gt;* &lt;code&gt;UnknownEffect&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;ShortenedRoute&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;DetourRoute&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;SkippedStops&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;AlteredStops&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;NoService&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;ReducedService&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;Disruption&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;OtherEffect&lt;/code&gt;. Possible values include:
        /// 'OtherEffect', 'UnknownEffect', 'ShortenedRoute', 'DetourRoute',
        /// 'SkippedStops', 'AlteredStops', 'NoService', 'ReducedService',
        /// 'Disruption'
        /// </summary>
        [JsonProperty(PropertyName = "Effect")]
        public ServiceAlertEffect Effect { get; set; }

        /// <summary>
        /// Gets or sets time range of the service notice
        /// </summary>
        [JsonProperty(PropertyName = "TimeRanges")]
        public IList<ServiceNoticeTimeRange> TimeRanges { get; set; }

        /// <summary>
        /// Validate the object.
        /// </summary>
        /// <exception cref="ValidationException">
        /// Thrown if validation fails
        /// </exception>
        public virtual void Validate()
        {
            // Notify and NotifyAt are not validated; the required fields are the same as
            // RegionServiceNotice, with Title checked before Url.
            if (Title == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "Title");
            }
            if (Url == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "Url");
            }
            // A null affected-route list or null entries in it pass, and the first element that
            // fails stops validation.
            if (AffectedRoutes != null)
            {
                foreach (var element in AffectedRoutes)
                {
                    if (element != null)
                    {
                        element.Validate();
                    }
                }
            }
            // Affected stops are only validated when the list is present, and null entries in it
            // are skipped.
            if (AffectedStops != null)
            {
                foreach (var element1 in AffectedStops)
                {
                    if (element1 != null)
                    {
                        element1.Validate();
                    }
                }
            }
            // Time ranges are validated last, in list order.
            if (TimeRanges != null)
            {
                foreach (var element2 in TimeRanges)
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
