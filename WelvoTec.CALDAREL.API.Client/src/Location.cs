namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System;

    /// <summary>
    /// Location.
    /// </summary>
    public partial class Location
    {
        /// <summary>
        /// Initializes a new instance of the Location class.
        /// </summary>
        public Location()
        {
            CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the Location class.
        /// </summary>
        public Location(string id, string description, LatLng position = default(LatLng), string landmarkType = default(string), LocationType? type = default(LocationType?))
        {
            // id and description are required by Validate; the remaining arguments are optional.
            Id = id;
            Description = description;
            Position = position;
            LandmarkType = landmarkType;
            // Type has a private setter, so outside this class it can be set only through this
            // constructor or deserialisation.
            Type = type;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();

        /// <summary>
        /// Gets or sets id
        /// </summary>
        [JsonProperty(PropertyName = "Id")]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets description
        /// </summary>
        [JsonProperty(PropertyName = "Description")]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets position
        /// </summary>
        [JsonProperty(PropertyName = "Position")]
        public LatLng Position { get; set; }

        /// <summary>
        /// Gets or sets the landmark type
        /// </summary>
        [JsonProperty(PropertyName = "LandmarkType")]
        public string LandmarkType { get; set; }

        /// <summary>
        /// The private setter still allows Newtonsoft.Json to populate Type, since the attribute
        /// marks it for serialisation.
        /// </summary>
        [JsonProperty(PropertyName = "Type")]
        public LocationType? Type { get; private set; }

        /// <summary>
        /// Validate the object.
        /// </summary>
        /// <exception cref="Microsoft.Rest.ValidationException">
        /// Thrown if validation fails
        /// </exception>
        public virtual void Validate()
        {
            // Id is checked before Description, so when both are missing the error names Id.
            if (Id == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "Id");
            }
            // Only null fails; an empty description passes.
            if (Description == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "Description");
            }
        }
    }
}
