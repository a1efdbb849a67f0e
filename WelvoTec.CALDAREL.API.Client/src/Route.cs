namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;
    
    /// <summary>
    /// Route
    /// </summary>
    public partial class Route
    {
        /// <summary>
        /// Initializes a new instance of the Route class.
        /// </summary>
        public Route()
        {
          // Without a CustomInit body, the seven required strings start as null and the flags as
          // false.
          CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the Route class.
        /// </summary>
        /// <param name="id">Unique route Id</param>
        /// <param name="code">Route code</param>
        /// <param name="isExpress">Display whether the route's service type is
        /// express or not</param>
        /// <param name="isFree">Display whether the route is free or not</param>
        /// <param name="isPrepaid">Display whether the route is prepaid or
        /// not</param>
        /// <param name="isWelvoTecService">Display whether the route is the
        /// WelvoTec service or not</param>
        /// <param name="isWelvoTecFare">Display whether the route is the
        /// WelvoTec fare or not</param>
        /// <param name="name">Route name</param>
        /// <param name="regionId">Region ID</param>
        /// <param name="regionName">Region name</param>
        /// <param name="serviceType">Service type. Possible values include:
        /// 'Regular', 'Express', 'Rapid'</param>
        /// <param name="vehicle">Vehicle type. Possible values include:
        /// 'Bus', 'Tram', 'School', 'Other'</param>
        /// <param name="headsign">Route head sign</param>
        /// <param name="headsignShort">Route head sign short</param>
        /// <param name="direction">Travel direction. Possible values include:
        /// 'North', 'South', 'East', 'West'</param>
        /// <param name="lines">List of line information</param>
        /// <param name="operatorProperty">Route Operator information</param>
        /// <param name="hexColorCode">Custom hex color code</param>
        /// <param name="textColorCode">Custom text color code</param>
        public Route(string id, string code, bool isExpress, bool isFree, bool isPrepaid, bool isWelvoTecService, bool isWelvoTecFare, string name, string regionId, string regionName, ServiceType serviceType, VehicleType vehicle, string headsign, string headsignShort, TravelDirection? direction = default(TravelDirection?), IList<Line> lines = default(IList<Line>), ServiceOperator operatorProperty = default(ServiceOperator), string hexColorCode = default(string), string textColorCode = default(string))
        {
            // Direction, Lines, OperatorProperty and both colour codes are optional; everything
            // else comes from required parameters.
            Id = id;
            Code = code;
            Direction = direction;
            // IsExpress is stored apart from ServiceType, and nothing here keeps the two
            // consistent.
            IsExpress = isExpress;
            IsFree = isFree;
            IsPrepaid = isPrepaid;
            IsWelvoTecService = isWelvoTecService;
            IsWelvoTecFare = isWelvoTecFare;
            Name = name;
            RegionId = regionId;
            RegionName = regionName;
            ServiceType = serviceType;
            Vehicle = vehicle;
            Lines = lines;
            Headsign = headsign;
            HeadsignShort = headsignShort;
            // The C# name OperatorProperty is mapped to the JSON key "Operator" by its
            // JsonProperty attribute, so renaming the property does not change the wire format.
            OperatorProperty = operatorProperty;
            HexColorCode = hexColorCode;
            TextColorCode = textColorCode;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();

        /// <summary>
        /// Gets or sets unique route Id
        /// </summary>
        [JsonProperty(PropertyName = "Id")]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets route code
        /// </summary>
        [JsonProperty(PropertyName = "Code")]
        public string Code { get; set; }

        /// <summary>
        /// Gets or sets travel direction. Possible values include: 'North',
        /// 'South', 'East', 'West'
        /// </summary>
        [JsonProperty(PropertyName = "Direction")]
        public TravelDirection? Direction { get; set; }

        /// <summary>
        /// Gets or sets display whether the route's service type is express or
        /// not
        /// </summary>
        [JsonProperty(PropertyName = "IsExpress")]
        public bool IsExpress { get; set; }

        /// <summary>
        /// Gets or sets display whether the route is free or not
        /// </summary>
        [JsonProperty(PropertyName = "IsFree")]
        public bool IsFree { get; set; }

        /// <summary>
        /// Gets or sets display whether the route is prepaid or not
        /// </summary>
        [JsonProperty(PropertyName = "IsPrepaid")]
        public bool IsPrepaid { get; set; }

        /// <summary>
        /// Gets or sets display whether the route is the WelvoTec service or
        /// not
        /// </summary>
        [JsonProperty(PropertyName = "IsWelvoTecService")]
        public bool IsWelvoTecService { get; set; }

        /// <summary>
        /// Gets or sets display whether the route is the WelvoTec fare or not
        /// </summary>
        [JsonProperty(PropertyName = "IsWelvoTecFare")]
        public bool IsWelvoTecFare { get; set; }

        /// <summary>
        /// Gets or sets route name
        /// </summary>
        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets region ID
        /// </summary>
        [JsonProperty(PropertyName = "RegionId")]
        public string RegionId { get; set; }

        /// <summary>
        /// Gets or sets region name
        /// </summary>
        [JsonProperty(PropertyName = "RegionName")]
        public string RegionName { get; set; }

        /// <summary>
        /// Gets or sets service type. Possible values include: 'Regular',
        /// 'Express', 'Rapid'
        /// </summary>
        [JsonProperty(PropertyName = "ServiceType")]
        public ServiceType ServiceType { get; set; }

        /// <summary>
        /// Gets or sets vehicle type. Possible values include: 'Bus', 'Tram',
        /// 'School', 'Other'
        /// </summary>
        [JsonProperty(PropertyName = "Vehicle")]
        public VehicleType Vehicle { get; set; }

        /// <summary>
        /// Gets or sets list of line information
        /// </summary>
        [JsonProperty(PropertyName = "Lines")]
        public IList<Line> Lines { get; set; }

        /// <summary>
        /// Gets or sets route head sign
        /// </summary>
        [JsonProperty(PropertyName = "Headsign")]
        public string Headsign { get; set; }

        /// <summary>
        /// Gets or sets route head sign short
        /// </summary>
        [JsonProperty(PropertyName = "HeadsignShort")]
        public string HeadsignShort { get; set; }

        /// <summary>
        /// Gets or sets route Operator information
        /// </summary>
        [JsonProperty(PropertyName = "Operator")]
        public ServiceOperator OperatorProperty { get; set; }

        /// <summary>
        /// Gets or sets custom hex color code
        /// </summary>
        [JsonProperty(PropertyName = "HexColorCode")]
        public string HexColorCode { get; set; }

        /// <summary>
        /// Gets or sets custom text color code
        /// </summary>
        [JsonProperty(PropertyName = "TextColorCode")]
        public string TextColorCode { get; set; }

        /// <summary>
        /// Validate the object.
        /// </summary>
        /// <exception cref="ValidationException">
        /// Thrown if validation fails
        /// </exception>
        public virtual void Validate()
        {
            // Seven strings are required and are checked in this fixed order, and the first null
            // one is reported.
            if (Id == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "Id");
            }
            if (Code == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "Code");
            }
            if (Name == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "Name");
            }
            if (RegionId == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "RegionId");
            }
            if (RegionName == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "RegionName");
            }
            if (Headsign == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "Headsign");
            }
            if (HeadsignShort == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "HeadsignShort");
            }
            // Lines is optional, and null entries are skipped; OperatorProperty is never validated
            // here.
            if (Lines != null)
            {
                foreach (var element in Lines)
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
