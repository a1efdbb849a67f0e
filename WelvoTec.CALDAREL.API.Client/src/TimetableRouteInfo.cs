/*
 * Describes a route for timetable display: identifiers, region, vehicle type, service and fare
 * flags, operator details, its directions and its map path strings, all mapped to JSON by
 * Newtonsoft.Json. The constructor takes the non-nullable value members first as required
 * parameters. Every reference or nullable member is an optional parameter defaulting to null.
 * Validate imposes no required members; it only walks Directions and calls Validate on each
 * non-null entry.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;

    public partial class TimetableRouteInfo
    {
        /// <summary>
        /// Initializes a new instance of the TimetableRouteInfo class.
        /// </summary>
        public TimetableRouteInfo()
        {
            // Both constructors end with this hook; by C# partial-method rules the call does
            // nothing when no body is declared for CustomInit.
            CustomInit();
        }
    
        /// <summary>
        /// Initializes a new instance of the TimetableRouteInfo class.
        /// </summary>
        public TimetableRouteInfo(VehicleType vehicle, bool isExpress, bool isSchoolBus, bool isWelvoTecService, bool isWelvoTecFare, bool showServiceNotices, bool hasSchedule, string routeLineId = default(string), string regionName = default(string), string regionId = default(string), string description = default(string), bool? isPrepaid = default(bool?), string operatorName = default(string), string operatorUrl = default(string), IList<TimetableRouteDirection> directions = default(IList<TimetableRouteDirection>), IList<string> mapPaths = default(IList<string>))
        {
            // Assignments follow declaration order rather than parameter order, and the
            // constructor has sixteen parameters, seven of them bools, so named arguments keep
            // values from landing on the wrong flag.
            RouteLineId = routeLineId;
            RegionName = regionName;
            RegionId = regionId;
            Description = description;
            Vehicle = vehicle;
            IsExpress = isExpress;
            IsPrepaid = isPrepaid;
            IsSchoolBus = isSchoolBus;
            IsWelvoTecService = isWelvoTecService;
            IsWelvoTecFare = isWelvoTecFare;
            OperatorName = operatorName;
            OperatorUrl = operatorUrl;
            ShowServiceNotices = showServiceNotices;
            Directions = directions;
            MapPaths = mapPaths;
            HasSchedule = hasSchedule;
            CustomInit();
        }
    
        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();
    
        [JsonProperty(PropertyName = "RouteLineId")]
        public string RouteLineId { get; set; }
    
        [JsonProperty(PropertyName = "RegionName")]
        public string RegionName { get; set; }
    
        [JsonProperty(PropertyName = "RegionId")]
        public string RegionId { get; set; }
    
        [JsonProperty(PropertyName = "Description")]
        public string Description { get; set; }
    
        [JsonProperty(PropertyName = "Vehicle")]
        public VehicleType Vehicle { get; set; }
    
        [JsonProperty(PropertyName = "IsExpress")]
        public bool IsExpress { get; set; }
    
        /// <summary>
        /// Nullable, unlike the other flags, so a null or missing JSON value stays null instead of
        /// becoming false.
        /// </summary>
        [JsonProperty(PropertyName = "IsPrepaid")]
        public bool? IsPrepaid { get; set; }
    
        [JsonProperty(PropertyName = "IsSchoolBus")]
        public bool IsSchoolBus { get; set; }
    
        [JsonProperty(PropertyName = "IsWelvoTecService")]
        public bool IsWelvoTecService { get; set; }
    
        [JsonProperty(PropertyName = "IsWelvoTecFare")]
        public bool IsWelvoTecFare { get; set; }
    
        [JsonProperty(PropertyName = "OperatorName")]
        public string OperatorName { get; set; }
    
        [JsonProperty(PropertyName = "OperatorUrl")]
        public string OperatorUrl { get; set; }
    
        [JsonProperty(PropertyName = "ShowServiceNotices")]
        public bool ShowServiceNotices { get; set; }
    
        [JsonProperty(PropertyName = "Directions")]
        public IList<TimetableRouteDirection> Directions { get; set; }
    
        /// <summary>
        /// Plain strings that Validate does not inspect; null and empty lists are both accepted.
        /// </summary>
        [JsonProperty(PropertyName = "MapPaths")]
        public IList<string> MapPaths { get; set; }
    
        [JsonProperty(PropertyName = "HasSchedule")]
        public bool HasSchedule { get; set; }
    
        /// <summary>
        /// Validate the object.
        /// </summary>
        /// <exception cref="ValidationException">
        /// Thrown if validation fails
        /// </exception>
        public virtual void Validate()
        {
            // A null Directions list and null entries are skipped rather than rejected, and an
            // empty list passes. TimetableRouteDirection.Validate has an empty body, so this loop
            // throws nothing unless that method gains checks.
            if (Directions != null)
            {
                foreach (var element in Directions)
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
