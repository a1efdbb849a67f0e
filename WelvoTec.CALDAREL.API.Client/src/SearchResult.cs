namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    
    /// <summary>
    /// Search result
    /// </summary>
    public partial class SearchResult
    {
        /// <summary>
        /// Initializes a new instance of the SearchResult class.
        /// </summary>
        public SearchResult()
        {
          // Type defaults to the enum's zero value here, not to an unset value, because the
          // property is not nullable.
          CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the SearchResult class.
        /// </summary>
        /// <param name="type">Search result type. Possible values include:
        /// 'Route', 'Stop', 'Line', 'Vehicle'</param>
        /// <param name="id">Unique ID of search result</param>
        /// <param name="title">Title of search result</param>
        /// <param name="vehicleType">Vehicle type. Possible values include:
        /// 'Bus', 'Tram', 'School', 'Other'</param>
        /// <param name="description">Description of search result</param>
        /// <param name="relations">List of search result relations</param>
        public SearchResult(SearchResultType type, string id, string title, VehicleType? vehicleType = default(VehicleType?), string description = default(string), IList<SearchResultRelation> relations = default(IList<SearchResultRelation>))
        {
            // Type is required but VehicleType is nullable, so results that are not vehicles can
            // omit it.
            Type = type;
            VehicleType = vehicleType;
            Id = id;
            Title = title;
            Description = description;
            Relations = relations;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();

        /// <summary>
        /// Gets or sets search result type. Possible values include: 'Route',
        /// 'Stop', 'Line', 'Vehicle'
        /// </summary>
        [JsonProperty(PropertyName = "Type")]
        public SearchResultType Type { get; set; }

        /// <summary>
        /// Gets or sets vehicle type. Possible values include: 'Bus', 'Tram',
        /// 'School', 'Other'
        /// </summary>
        [JsonProperty(PropertyName = "VehicleType")]
        public VehicleType? VehicleType { get; set; }

        /// <summary>
        /// Gets or sets unique ID of search result
        /// </summary>
        [JsonProperty(PropertyName = "Id")]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets title of search result
        /// </summary>
        [JsonProperty(PropertyName = "Title")]
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets description of search result
        /// </summary>
        [JsonProperty(PropertyName = "Description")]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets list of search result relations
        /// </summary>
        [JsonProperty(PropertyName = "Relations")]
        public IList<SearchResultRelation> Relations { get; set; }

        /// <summary>
        /// Validate the object.
        /// </summary>
        /// <exception cref="ValidationException">
        /// Thrown if validation fails
        /// </exception>
        public virtual void Validate()
        {
            // Only Id and Title are required, and Id is checked first.
            if (Id == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "Id");
            }
            // The Relations list and its elements are never validated, even when present.
            if (Title == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "Title");
            }
        }
    }
}
