/*
 * Models one service notice attached to a timetable: id, title, link, severity, start time, and an
 * optional end time, upcoming date and count, serialized by Newtonsoft.Json under the attribute
 * names. Id, Title, Url, Severity and StartsUtc are required constructor parameters, while the
 * nullable times and the count default to null. Validate enforces only the two reference members,
 * Title and Url, since the value-typed ones cannot be null.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System;

    public partial class TimetableServiceNotice
    {
        /// <summary>
        /// Initializes a new instance of the TimetableServiceNotice class.
        /// </summary>
        public TimetableServiceNotice()
        {
            CustomInit();
        }
    
        /// <summary>
        /// Initializes a new instance of the TimetableServiceNotice class.
        /// </summary>
        public TimetableServiceNotice(int id, string title, string url, ServiceNoticeSeverity severity, System.DateTime startsUtc, System.DateTime? endsUtc = default(System.DateTime?), System.DateTime? upcomingDate = default(System.DateTime?), int? moreCount = default(int?))
        {
            Id = id;
            Title = title;
            Url = url;
            Severity = severity;
            StartsUtc = startsUtc;
            EndsUtc = endsUtc;
            UpcomingDate = upcomingDate;
            MoreCount = moreCount;
            CustomInit();
        }
    
        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();
    
        [JsonProperty(PropertyName = "Id")]
        public int Id { get; set; }
    
        [JsonProperty(PropertyName = "Title")]
        public string Title { get; set; }
    
        [JsonProperty(PropertyName = "Url")]
        public string Url { get; set; }
    
        [JsonProperty(PropertyName = "Severity")]
        public ServiceNoticeSeverity Severity { get; set; }
    
        [JsonProperty(PropertyName = "StartsUtc")]
        public System.DateTime StartsUtc { get; set; }
    
        /// <summary>
        /// Null means no end time was supplied; Validate does not compare this value with
        /// StartsUtc.
        /// </summary>
        [JsonProperty(PropertyName = "EndsUtc")]
        public System.DateTime? EndsUtc { get; set; }
    
        [JsonProperty(PropertyName = "UpcomingDate")]
        public System.DateTime? UpcomingDate { get; set; }
    
        /// <summary>
        /// Nullable so that an absent count stays null instead of reading as zero.
        /// </summary>
        [JsonProperty(PropertyName = "MoreCount")]
        public int? MoreCount { get; set; }
    
        /// <summary>
        /// Validate the object.
        /// </summary>
        /// <exception cref="ValidationException">
        /// Thrown if validation fails
        /// </exception>
        public virtual void Validate()
        {
            // Title is checked before Url, so when both are null only Title is reported. An empty
            // string passes, because only null is rejected.
            if (Title == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "Title");
            }
            if (Url == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "Url");
            }
        }
    }
}
