/*
 * Groups the service notices in effect at a point in time into current and upcoming lists for JSON
 * exchange via Newtonsoft.Json. TimetableGrouped holds one of these and validates it when present.
 * Validate requires both lists to be non-null. It then validates each non-null notice in Current
 * before any in Upcoming, so the first notice lacking a Title or Url raises the exception.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;
    using System;

    public partial class TimetableServiceNoticeSummary
    {
        /// <summary>
        /// Initializes a new instance of the TimetableServiceNoticeSummary class.
        /// </summary>
        public TimetableServiceNoticeSummary()
        {
            CustomInit();
        }
    
        /// <summary>
        /// Initializes a new instance of the TimetableServiceNoticeSummary class.
        /// </summary>
        public TimetableServiceNoticeSummary(System.DateTime at, IList<TimetableServiceNotice> current, IList<TimetableServiceNotice> upcoming)
        {
            At = at;
            Current = current;
            Upcoming = upcoming;
            CustomInit();
        }
    
        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();
    
        /// <summary>
        /// Value type, so it is not checked; a summary built with the parameterless constructor
        /// holds DateTime.MinValue until set.
        /// </summary>
        [JsonProperty(PropertyName = "At")]
        public System.DateTime At { get; set; }
    
        [JsonProperty(PropertyName = "Current")]
        public IList<TimetableServiceNotice> Current { get; set; }
    
        [JsonProperty(PropertyName = "Upcoming")]
        public IList<TimetableServiceNotice> Upcoming { get; set; }
    
        /// <summary>
        /// Validate the object.
        /// </summary>
        /// <exception cref="ValidationException">
        /// Thrown if validation fails
        /// </exception>
        public virtual void Validate()
        {
            // Empty lists satisfy these checks and only null is rejected; Current is reported
            // first when both are null.
            if (Current == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "Current");
            }
            if (Upcoming == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "Upcoming");
            }
            if (Current != null)
            {
                foreach (var element in Current)
                {
                    if (element != null)
                    {
                        element.Validate();
                    }
                }
            }
            // Null elements are skipped, so a list holding null and then a notice validates only
            // the second entry.
            if (Upcoming != null)
            {
                foreach (var element1 in Upcoming)
                {
                    if (element1 != null)
                    {
                        element1.Validate();
                    }
                }
            }
        }
    }
}
