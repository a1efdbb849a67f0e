/*
 * Describes one trip in a timetable: id, index, description, vehicle type, realtime flag, notes,
 * live vehicle position, departures, destination and highest notice severity, all mapped by
 * Newtonsoft.Json. HasRealtime is the only required constructor parameter. Validate has no
 * required members; it validates the vehicle position if present and then each non-null departure.
 * Each departure validates its own realtime data when present, so a null StopRelationship or Delay
 * list deep inside a departure surfaces as an exception from this method.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;
    using System;

    public partial class TimetableTrip
    {
        /// <summary>
        /// Initializes a new instance of the TimetableTrip class.
        /// </summary>
        public TimetableTrip()
        {
            // Both constructors end with this hook; by C# partial-method rules the call does
            // nothing when no body is declared for CustomInit.
            CustomInit();
        }
    
        /// <summary>
        /// Initializes a new instance of the TimetableTrip class.
        /// </summary>
        public TimetableTrip(bool hasRealtime, string id = default(string), int? index = default(int?), string description = default(string), VehicleType? vehicleType = default(VehicleType?), IList<string> notes = default(IList<string>), RealTimeTripVehicle vehiclePosition = default(RealTimeTripVehicle), IList<TimetableTripDeparture> departures = default(IList<TimetableTripDeparture>), string destination = default(string), ServiceNoticeSeverity? maxSeverity = default(ServiceNoticeSeverity?))
        {
            Id = id;
            Index = index;
            Description = description;
            VehicleType = vehicleType;
            HasRealtime = hasRealtime;
            Notes = notes;
            VehiclePosition = vehiclePosition;
            Departures = departures;
            Destination = destination;
            MaxSeverity = maxSeverity;
            CustomInit();
        }
    
        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();
    
        [JsonProperty(PropertyName = "Id")]
        public string Id { get; set; }
    
        /// <summary>
        /// Nullable, so a trip without an index keeps null rather than zero.
        /// </summary>
        [JsonProperty(PropertyName = "Index")]
        public int? Index { get; set; }
    
        [JsonProperty(PropertyName = "Description")]
        public string Description { get; set; }
    
        /// <summary>
        /// Nullable here, unlike TimetableRouteInfo.Vehicle, so a trip may carry no vehicle type.
        /// </summary>
        [JsonProperty(PropertyName = "VehicleType")]
        public VehicleType? VehicleType { get; set; }
    
        [JsonProperty(PropertyName = "HasRealtime")]
        public bool HasRealtime { get; set; }
    
        [JsonProperty(PropertyName = "Notes")]
        public IList<string> Notes { get; set; }
    
        [JsonProperty(PropertyName = "VehiclePosition")]
        public RealTimeTripVehicle VehiclePosition { get; set; }
    
        [JsonProperty(PropertyName = "Departures")]
        public IList<TimetableTripDeparture> Departures { get; set; }
    
        [JsonProperty(PropertyName = "Destination")]
        public string Destination { get; set; }
    
        [JsonProperty(PropertyName = "MaxSeverity")]
        public ServiceNoticeSeverity? MaxSeverity { get; set; }
    
        /// <summary>
        /// Validate the object.
        /// </summary>
        /// <exception cref="ValidationException">
        /// Thrown if validation fails
        /// </exception>
        public virtual void Validate()
        {
            // VehiclePosition is validated before Departures, so a failure there is reported
            // first. A null position or null departure list is allowed and skipped, as are null
            // departure entries.
            if (VehiclePosition != null)
            {
                VehiclePosition.Validate();
            }
            if (Departures != null)
            {
                foreach (var element in Departures)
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
