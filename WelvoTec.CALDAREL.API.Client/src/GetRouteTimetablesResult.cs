namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Net.Http;

    /// <summary>
    /// GetRouteTimetablesResult.
    /// </summary>
    public partial class GetRouteTimetablesResult
    {
        /// <summary>
        /// Initializes a new instance of the GetRouteTimetablesResult class.
        /// </summary>
        public GetRouteTimetablesResult()
        {
            CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the GetRouteTimetablesResult class.
        /// </summary>
        public GetRouteTimetablesResult(Timetable timetable = default(Timetable))
        {
            // The timetable may be null; Validate then skips it and succeeds.
            Timetable = timetable;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();

        /// <summary>
        /// Gets or sets the timetable
        /// </summary>
        [JsonProperty(PropertyName = "Timetable")]
        public Timetable Timetable { get; set; }

        /// <summary>
        /// Validate the object.
        /// </summary>
        /// <exception cref="Microsoft.Rest.ValidationException">
        /// Thrown if validation fails
        /// </exception>
        public virtual void Validate()
        {
            // A missing timetable is allowed, so only a present one is checked, and its
            // ValidationException propagates unchanged.
            if (Timetable != null)
            {
                Timetable.Validate();
            }
        }
    }
}
