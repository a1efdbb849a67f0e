/*
 * Holds one route's timetable for a date as a JSON-mapped model: the date, the route, a list of
 * per-direction timetables, and an optional notice severity and notice summary. Newtonsoft.Json
 * reads and writes each property under the name in its JsonProperty attribute. Validate first
 * rejects a null route or timetable list, then validates the route and any notice summary in turn.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;
    using System;

    public partial class TimetableGrouped
    {
        /// <summary>
        /// Initializes a new instance of the TimetableGrouped class.
        /// </summary>
        public TimetableGrouped()
        {
            // Both constructors end with this hook; by C# partial-method rules the call does
            // nothing when no body is declared for CustomInit.
            CustomInit();
        }
    
        /// <summary>
        /// Initializes a new instance of the TimetableGrouped class.
        /// </summary>
        public TimetableGrouped(System.DateTime dateUtc, Route route, IList<TravelDirectionTimetable> timetable, ServiceNoticeSeverity? maxNoticeSeverity = default(ServiceNoticeSeverity?), TimetableServiceNoticeSummary serviceNotices = default(TimetableServiceNoticeSummary))
        {
            DateUtc = dateUtc;
            Route = route;
            Timetable = timetable;
            MaxNoticeSeverity = maxNoticeSeverity;
            ServiceNotices = serviceNotices;
            CustomInit();
        }
    
        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();
    
        /// <summary>
        /// DateTime is a value type, so Validate has nothing to check here; an instance made with
        /// the parameterless constructor holds DateTime.MinValue until set.
        /// </summary>
        [JsonProperty(PropertyName = "DateUtc")]
        public System.DateTime DateUtc { get; set; }
    
        [JsonProperty(PropertyName = "Route")]
        public Route Route { get; set; }
    
        [JsonProperty(PropertyName = "Timetable")]
        public IList<TravelDirectionTimetable> Timetable { get; set; }
    
        [JsonProperty(PropertyName = "MaxNoticeSeverity")]
        public ServiceNoticeSeverity? MaxNoticeSeverity { get; set; }
    
        [JsonProperty(PropertyName = "ServiceNotices")]
        public TimetableServiceNoticeSummary ServiceNotices { get; set; }
    
        /// <summary>
        /// Validate the object.
        /// </summary>
        /// <exception cref="ValidationException">
        /// Thrown if validation fails
        /// </exception>
        public virtual void Validate()
        {
            // Checks run in order and stop at the first failure, so a null Route is reported even
            // when Timetable is also null.
            if (Route == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "Route");
            }
            if (Timetable == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "Timetable");
            }
            // Nested validation is reached only once both required members are present, and
            // exceptions from Route.Validate propagate unchanged; the Timetable entries themselves
            // are not walked.
            if (Route != null)
            {
                Route.Validate();
            }
            if (ServiceNotices != null)
            {
                ServiceNotices.Validate();
            }
        }
    }
}
