namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;

    /// <summary>
    /// Line.
    /// </summary>
    public partial class Line
    {
        /// <summary>
        /// Initializes a new instance of the Line class.
        /// </summary>
        public Line()
        {
            CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the Line class.
        /// </summary>
        public Line(string id, string name, VehicleType vehicleType, string regionId = default(string), string textColorCode = default(string), string hexColorCode = default(string))
        {
            // id, name and vehicleType come first because they are required; the optional colour
            // and region arguments follow.
            Id = id;
            RegionId = regionId;
            Name = name;
            // VehicleType is non-nullable, so if it is missing from JSON it reads as the enum's
            // default member.
            VehicleType = vehicleType;
            TextColorCode = textColorCode;
            HexColorCode = hexColorCode;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();

        /// <summary>
        /// Gets or sets line id
        /// </summary>
        [JsonProperty(PropertyName = "Id")]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the id of the parent region
        /// </summary>
        [JsonProperty(PropertyName = "RegionId")]
        public string RegionId { get; set; }

        /// <summary>
        /// Gets or sets line name
        /// </summary>
        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets vehicle type
        /// </summary>
        [JsonProperty(PropertyName = "VehicleType")]
        public VehicleType VehicleType { get; set; }

        /// <summary>
        /// Gets or sets a hexadecimal color code for displaying line text
        /// </summary>
        [JsonProperty(PropertyName = "TextColorCode")]
        public string TextColorCode { get; set; }

        /// <summary>
        /// Gets or sets a hexadecimal color code for displaying line color
        /// </summary>
        [JsonProperty(PropertyName = "HexColorCode")]
        public string HexColorCode { get; set; }

        /// <summary>
        /// Validate the object.
        /// </summary>
        /// <exception cref="Microsoft.Rest.ValidationException">
        /// Thrown if validation fails
        /// </exception>
        public virtual void Validate()
        {
            // Id is checked before Name, so when both are null the error names Id.
            if (Id == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "Id");
            }
            // Only null is rejected; an empty string passes.
            if (Name == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "Name");
            }
        }
    }
}
