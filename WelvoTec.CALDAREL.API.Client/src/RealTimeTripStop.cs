namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    
    /// <summary>
    /// Stop linked to a particular real-time trip
    /// </summary>
    public partial class RealTimeTripStop
    {
        /// <summary>
        /// Initializes a new instance of the RealTimeTripStop class.
        /// </summary>
        public RealTimeTripStop()
        {
          // CustomInit is a partial method with no shown body, so without an implementation the
          // compiler removes this call and the parameterless constructor leaves every property at
          // its type default, with both flag lists null.
          CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the RealTimeTripStop class.
        /// </summary>
        /// <param name="lastUpdatedAtUtc">Last update date and time (UTC)</param>
        /// <param name="expectedDepartureUtc">Expected departure date and time
        /// (UTC)</param>
        /// <param name="state">State of actional timetable of the trip.
        /// Possible values are:
        /// &lt;p&gt;* &lt;code&gt;Deleted&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;Inserted&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;None&lt;/code&gt;. Possible values include: 'None',
        /// 'Deleted', 'Inserted'</param>
        /// <param name="stopRelationshipFlags">Array of stop relationship
        /// information. Possible values are:
        /// &lt;p&gt;* &lt;code&gt;AddedDarkMode&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;Added&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;NoDataAvailable&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;SkipStop&lt;/code&gt;. Possible values include:
        /// 'NoDataAvailable', 'Added', 'SkipStop', 'AddedDarkMode'</param>
        /// <param name="stopRelationshipType">Stop relationship. Possible
        /// values are:
        /// &lt;p&gt;* &lt;code&gt;Scheduled&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;Cancelled&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;Timeout&lt;/code&gt;. Possible values include:
        /// 'Timeout', 'Scheduled', 'Cancelled'</param>
        /// <param name="tripRelationship">Scheduled trip relationship to
        /// real-time trip. Possible values are:
        /// &lt;p&gt;* &lt;code&gt;Added&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;Scheduled&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;Unscheduled&lt;/code&gt;. Possible values
        /// include: 'Scheduled', 'Added', 'Unscheduled'</param>
        /// <param name="delayFlags">Array of enums relating to the delay.
        /// Possible values are:
        /// &lt;p&gt;* &lt;code&gt;Negative&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;Late&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;SkipStop&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;WasCancelled&lt;/code&gt;. Possible values
        /// include: 'Late', 'SkipStop', 'WasCancelled', 'Negative'</param>
        /// <param name="stopOrder">In ordinal terms, the stop's position in the
        /// sequence of stops that the bus will serve during the trip</param>
        /// <param name="otherStop">Child or parent stop of this stop if
        /// applicable</param>
        public RealTimeTripStop(System.DateTime lastUpdatedAtUtc, System.DateTime expectedDepartureUtc, TimetableAdjustmentState state, IList<StopRelationshipFlags?> stopRelationshipFlags, StopRelationshipType stopRelationshipType, TripRelationshipType tripRelationship, IList<DelayFlags?> delayFlags, int stopOrder, Stop otherStop = default(Stop))
        {
            // Every argument is stored as given, with no null check and no copy of the lists, so a
            // caller that later changes a list it passed in changes this object too.
            LastUpdatedAtUtc = lastUpdatedAtUtc;
            ExpectedDepartureUtc = expectedDepartureUtc;
            State = state;
            StopRelationshipFlags = stopRelationshipFlags;
            StopRelationshipType = stopRelationshipType;
            TripRelationship = tripRelationship;
            DelayFlags = delayFlags;
            StopOrder = stopOrder;
            OtherStop = otherStop;
            // CustomInit runs after all assignments, so any defaults it sets override the
            // constructor arguments rather than being overwritten by them.
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();

        /// <summary>
        /// Gets or sets last update date and time (UTC)
        /// </summary>
        [JsonProperty(PropertyName = "LastUpdatedAtUtc")]
        public System.DateTime LastUpdatedAtUtc { get; set; }

        /// <summary>
        /// Gets or sets expected departure date and time (UTC)
        /// </summary>
        [JsonProperty(PropertyName = "ExpectedDepartureUtc")]
        public System.DateTime ExpectedDepartureUtc { get; set; }

        /// <summary>
        /// Gets or sets state of actional timetable of the trip. Possible
        /// values are:
        /// &lt;p&gt;* &lt;code&gt;Deleted&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;Inserted&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;None&lt;/code&gt;. Possible values include:
        /// 'None', 'Deleted', 'Inserted'
        /// </summary>
        [JsonProperty(PropertyName = "State")]
        public TimetableAdjustmentState State { get; set; }

        /// <summary>
        /// Gets or sets array of stop relationship information. Possible values
        /// are:
        /// &lt;p&gt;* &lt;code&gt;AddedDarkMode&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;Added&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;NoDataAvailable&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;SkipStop&lt;/code&gt;. Possible values include:
        /// 'NoDataAvailable', 'Added', 'SkipStop', 'AddedDarkMode'
        /// </summary>
        [JsonProperty(PropertyName = "StopRelationshipFlags")]
        public IList<StopRelationshipFlags?> StopRelationshipFlags { get; set; }

        /// <summary>
        /// Gets or sets stop relationship. Possible values are:
        /// &lt;p&gt;* &lt;code&gt;Scheduled&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;Cancelled&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;Timeout&lt;/code&gt;. Possible values include:
        /// 'Timeout', 'Scheduled', 'Cancelled'
        /// </summary>
        [JsonProperty(PropertyName = "StopRelationshipType")]
        public StopRelationshipType StopRelationshipType { get; set; }

        /// <summary>
        /// Gets or sets scheduled trip relationship to real-time trip. Possible
        /// values are:
        /// &lt;p&gt;* &lt;code&gt;Added&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;Scheduled&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;Unscheduled&lt;/code&gt;. Possible values
        /// include: 'Scheduled', 'Added', 'Unscheduled'
        /// </summary>
        [JsonProperty(PropertyName = "TripRelationship")]
        public TripRelationshipType TripRelationship { get; set; }

        /// <summary>
        /// Gets or sets array of enums relating to the delay. Possible values
        /// are:
        /// &lt;p&gt;* &lt;code&gt;Negative&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;Late&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;SkipStop&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;WasCancelled&lt;/code&gt;. Possible values
        /// include: 'Late', 'SkipStop', 'WasCancelled', 'Negative'
        /// </summary>
        [JsonProperty(PropertyName = "DelayFlags")]
        public IList<DelayFlags?> DelayFlags { get; set; }

        /// <summary>
        /// Gets or sets in ordinal terms, the stop's position in the sequence
        /// of stops that the bus will serve during the trip
        /// </summary>
        [JsonProperty(PropertyName = "StopOrder")]
        public int StopOrder { get; set; }

        /// <summary>
        /// Gets or sets child or parent stop of this stop if applicable
        /// </summary>
        [JsonProperty(PropertyName = "OtherStop")]
        public Stop OtherStop { get; set; }

        /// <summary>
        /// Validate the object.
        /// </summary>
        /// <exception cref="ValidationException">
        /// Thrown if validation fails
        /// </exception>
        public virtual void Validate()
        {
            // Both flag lists are required even though they may be empty; an empty list passes,
            // and only a null list fails.
            if (StopRelationshipFlags == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "StopRelationshipFlags");
            }
            // The checks run in a fixed order and stop at the first failure, so a stop with both
            // lists null reports only StopRelationshipFlags.
            if (DelayFlags == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "DelayFlags");
            }
            // OtherStop is optional, so it is validated only when present, and its own validation
            // errors surface from this call.
            if (OtherStop != null)
            {
                OtherStop.Validate();
            }
        }
    }
}
