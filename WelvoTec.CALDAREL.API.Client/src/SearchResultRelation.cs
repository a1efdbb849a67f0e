namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System;
    
    /// <summary>
    /// Search result relation
    /// </summary>
    public partial class SearchResultRelation
    {
        /// <summary>
        /// Initializes a new instance of the SearchResultRelation class.
        /// </summary>
        public SearchResultRelation()
        {
          // Every field of a relation is optional and this class has no Validate method, so any of
          // them may be null after deserialization.
          CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the SearchResultRelation class.
        /// </summary>
        /// <param name="description">Relation description</param>
        /// <param name="id">Unique ID of related search result</param>
        /// <param name="title">Title of related search result</param>
        /// <param name="type">Search result type. Possible values include:
        /// 'Route', 'Stop', 'Line', 'Vehicle'</param>
        /// <param name="vehicleType">Vehicle type. Possible values include:
        /// 'Bus', 'Tram', 'School', 'Other'</param>
        /// <param name="relationType">SearchResultRelation type. Possible
        /// values include:
        /// &lt;p&gt;* &lt;code&gt;Self&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;Parent&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;Sibling&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;Child&lt;/code&gt;. Possible values include:
        /// 'Self', 'Parent', 'Sibling', 'Child'</param>
        /// <param name="position">Geo position of search result</param>
        public SearchResultRelation(string description = default(string), string id = default(string), string title = default(string), SearchResultType? type = default(SearchResultType?), VehicleType? vehicleType = default(VehicleType?), SearchResultRelationType? relationType = default(SearchResultRelationType?), LatLng position = default(LatLng))
        {
            // All values are stored unchecked, including a null Position.
            Description = description;
            Id = id;
            Title = title;
            Type = type;
            VehicleType = vehicleType;
            RelationType = relationType;
            Position = position;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();

        /// <summary>
        /// Gets or sets relation description
        /// </summary>
        [JsonProperty(PropertyName = "Description")]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets unique ID of related search result
        /// </summary>
        [JsonProperty(PropertyName = "Id")]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets title of related search result
        /// </summary>
        [JsonProperty(PropertyName = "Title")]
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets search result type. Possible values include: 'Route',
        /// 'Stop', 'Line', 'Vehicle'
        /// </summary>
        [JsonProperty(PropertyName = "Type")]
        public SearchResultType? Type { get; set; }

        /// <summary>
        /// Gets or sets vehicle type. Possible values include: 'Bus', 'Tram',
        /// 'School', 'Other'
        /// </summary>
        [JsonProperty(PropertyName = "VehicleType")]
        public VehicleType? VehicleType { get; set; }

        /// <summary>
        /// Gets or sets searchResultRelation type. Possible values include:
        /// &lt;p&gt;* &lt;code&gt;Self&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;Parent&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;Sibling&lt;/code&gt;
        /// &lt;p&gt;* &lt;code&gt;Child&lt;/code&gt;. Possible values include:
        /// 'Self', 'Parent', 'Sibling', 'Child'
        /// </summary>
        [JsonProperty(PropertyName = "RelationType")]
        public SearchResultRelationType? RelationType { get; set; }

        /// <summary>
        /// Gets or sets geo position of search result
        /// </summary>
        [JsonProperty(PropertyName = "Position")]
        public LatLng Position { get; set; }

    }
}
