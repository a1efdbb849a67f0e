namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    
    /// <summary>
    /// Service region
    /// </summary>
    public partial class Region
    {
        /// <summary>
        /// Initializes a new instance of the Region class.
        /// </summary>
        public Region()
        {
          // Without a CustomInit body, Id and Name stay null here, so Validate fails on an
          // instance built only through this constructor.
          CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the Region class.
        /// </summary>
        /// <param name="id">Unique ID of the geographic region</param>
        /// <param name="name">Name of geographic region</param>
        /// <param name="showServiceNotices">Whether to show service notices for
        /// this region</param>
        public Region(string id, string name, bool showServiceNotices)
        {
            // Id and Name are stored without checks, and an empty string is accepted here and
            // later by Validate, which only rejects null.
            Id = id;
            Name = name;
            ShowServiceNotices = showServiceNotices;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();

        /// <summary>
        /// Gets or sets unique ID of the geographic region
        /// </summary>
        [JsonProperty(PropertyName = "Id")]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets name of geographic region
        /// </summary>
        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets whether to show service notices for this region
        /// </summary>
        [JsonProperty(PropertyName = "ShowServiceNotices")]
        public bool ShowServiceNotices { get; set; }

        /// <summary>
        /// Validate the object.
        /// </summary>
        /// <exception cref="ValidationException">
        /// Thrown if validation fails
        /// </exception>
        public virtual void Validate()
        {
            // Id is checked before Name, so a region missing both reports only Id.
            if (Id == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "Id");
            }
            if (Name == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "Name");
            }
        }
    }
}
