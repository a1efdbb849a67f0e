namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// A collection of scheduled timetable entries for a route and direction
    /// </summary>
    public partial class PagedRouteTimetable
    {
        /// <summary>
        /// Initializes a new instance of the PagedRouteTimetable class.
        /// </summary>
        public PagedRouteTimetable()
        {
            CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the PagedRouteTimetable class.
        /// </summary>
        public PagedRouteTimetable(System.DateTime timetableDateTimeUtc, TravelDirection? direction = default(TravelDirection?), TimetableRouteInfo route = default(TimetableRouteInfo), System.Collections.Generic.IList<TimetableStop> stops = default(System.Collections.Generic.IList<TimetableStop>), System.Collections.Generic.IList<TimetableTrip> trips = default(System.Collections.Generic.IList<TimetableTrip>), System.DateTime? nextPageStartUtc = default(System.DateTime?), System.DateTime? previousPageStartUtc = default(System.DateTime?), TimetableServiceNoticeSummary serviceNotices = default(TimetableServiceNoticeSummary))
        {
            // TimetableDateTimeUtc is the only required argument and is a non-nullable DateTime,
            // so if it is missing from JSON it reads as DateTime.MinValue.
            TimetableDateTimeUtc = timetableDateTimeUtc;
            Direction = direction;
            Route = route;
            Stops = stops;
            Trips = trips;
            // Null NextPageStartUtc or PreviousPageStartUtc marks the end of paging in that
            // direction.
            NextPageStartUtc = nextPageStartUtc;
            PreviousPageStartUtc = previousPageStartUtc;
            ServiceNotices = serviceNotices;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();

        /// <summary>
        /// Gets or sets the day to which this page of the timetable applies
        /// </summary>
        [JsonProperty(PropertyName = "TimetableDateTimeUtc")]
        public System.DateTime TimetableDateTimeUtc { get; set; }

        /// <summary>
        /// Gets or sets the direction of travel
        /// </summary>
        [JsonProperty(PropertyName = "Direction")]
        public TravelDirection? Direction { get; set; }

        /// <summary>
        /// Gets or sets the route and directions of travel to which this
        /// timetable applies.
        /// </summary>
        [JsonProperty(PropertyName = "Route")]
        public TimetableRouteInfo Route { get; set; }

        /// <summary>
        /// Gets or sets a collection of stops which define the paths of travel
        /// </summary>
        [JsonProperty(PropertyName = "Stops")]
        public System.Collections.Generic.IList<TimetableStop> Stops { get; set; }

        /// <summary>
        /// Gets or sets list of trips for this route in a particular direction
        /// </summary>
        [JsonProperty(PropertyName = "Trips")]
        public System.Collections.Generic.IList<TimetableTrip> Trips { get; set; }

        /// <summary>
        /// Gets or sets the next day for which a timetable is available.  This
        /// property will be null when there are no timetables for subsequent
        /// days.
        /// </summary>
        [JsonProperty(PropertyName = "NextPageStartUtc")]
        public System.DateTime? NextPageStartUtc { get; set; }

        /// <summary>
        /// Gets or sets the previous day for which a timetable is available.
        /// This property will be null when there are no timetables for
        /// previous days.
        /// </summary>
        [JsonProperty(PropertyName = "PreviousPageStartUtc")]
        public System.DateTime? PreviousPageStartUtc { get; set; }

        /// <summary>
        /// Gets or sets a collection of service notices which affects the trips
        /// in the current page of the timetable.  This property can be used to
        /// filter notices which are displayed to the user.
        /// </summary>
        [JsonProperty(PropertyName = "ServiceNotices")]
        public TimetableServiceNoticeSummary ServiceNotices { get; set; }

        /// <summary>
        /// Validate the object.
        /// </summary>
        /// <exception cref="Microsoft.Rest.ValidationException">
        /// Thrown if validation fails
        /// </exception>
        public virtual void Validate()
        {
            // Every nested member is optional, so each is validated only when present.
            if (Route != null)
            {
                Route.Validate();
            }
            if (Stops != null)
            {
                // Null entries are skipped; the first invalid stop throws before any trips are
                // checked.
                foreach (var element in Stops)
                {
                    if (element != null)
                    {
                        element.Validate();
                    }
                }
            }
            if (Trips != null)
            {
                // Trips are checked only after all stops have passed.
                foreach (var element1 in Trips)
                {
                    if (element1 != null)
                    {
                        element1.Validate();
                    }
                }
            }
            // Service notices are validated last, so errors in stops or trips are reported first.
            if (ServiceNotices != null)
            {
                ServiceNotices.Validate();
            }
        }
    }
}
