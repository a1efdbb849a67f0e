using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;

namespace WelvoTec.CALDAREL.API.Client.Models
{
    /// <summary>
    /// Adds station fields to Location; Validate runs the base checks first, then checks each stop.
    /// </summary>
    public class Station : Location
    {
        public Station() { }

        /// <summary>
        /// id, description and serviceType come first because they are required; the rest default
        /// to null.
        /// </summary>
        public Station(string id, string description, VehicleType serviceType, LatLng position = default(LatLng), string landmarkType = default(string), LocationType? type = default(LocationType?), string stationId = default(string), string stationCode = default(string), IList<Stop> stops = default(IList<Stop>))
            : base(id, description, position, landmarkType, type)
        {
            // StationId and StationCode have private setters, so after construction they are set
            // only here or by the JSON reader.
            StationId = stationId;
            StationCode = stationCode;
            ServiceType = serviceType;
            Stops = stops;
        }

        /// <summary>
        /// Gets or sets the StationId property.
        /// </summary>
        [JsonProperty(PropertyName = "StationId")]
        public string StationId { get; private set; }

        /// <summary>
        /// Gets or sets the StationCode property.
        /// </summary>
        [JsonProperty(PropertyName = "StationCode")]
        public string StationCode { get; private set; }

        /// <summary>
        /// Gets or sets the ServiceType property.
        /// </summary>
        [JsonProperty(PropertyName = "ServiceType")]
        public VehicleType ServiceType { get; set; }

        /// <summary>
        /// Gets or sets the Stops property.
        /// </summary>
        [JsonProperty(PropertyName = "Stops")]
        public IList<Stop> Stops { get; set; }

        /// <summary>
        /// Validate the object.
        /// </summary>
        /// <exception cref="Microsoft.Rest.ValidationException">
        /// Thrown if validation fails
        /// </exception>
        public override void Validate()
        {
            // Base checks run first, so an invalid Location fails before any stop is examined.
            base.Validate();
            // A null Stops list and null entries within it both pass validation.
            if (this.Stops != null)
            {
                foreach (var element in this.Stops)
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
