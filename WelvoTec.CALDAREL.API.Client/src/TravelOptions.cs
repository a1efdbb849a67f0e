/*
 * Holds a journey-planning result mapped to JSON through Newtonsoft.Json, with each property bound
 * to a key of the same name. Callers fill it through either constructor or the setters and then
 * call Validate, which descends only into the itineraries.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;

    public class TravelOptions
    {
        /// <summary>
        /// Initializes a new instance of the TravelOptions class.
        /// </summary>
        public TravelOptions()
        {
        }

        /// <summary>
        /// Initializes a new instance of the TravelOptions class.
        /// </summary>
        public TravelOptions(bool searchIsInDrtArea, System.Collections.Generic.IList<Itinerary> itineraries = null, JourneyEnquiry originalEnquiry = null, System.Collections.Generic.IList<TravelMessage> messages = null, System.Collections.Generic.IList<DrtOperator> drtOperators = null)
        {
            // The lists are assigned as passed, with no copy; a null argument leaves the property
            // null.
            Itineraries = itineraries;
            SearchIsInDrtArea = searchIsInDrtArea;
            OriginalEnquiry = originalEnquiry;
            Messages = messages;
            DrtOperators = drtOperators;
        }

        [JsonProperty(PropertyName = "Itineraries")]
        public System.Collections.Generic.IList<Itinerary> Itineraries { get; set; }

        /// <summary>
        /// This is not nullable, so a missing key leaves it false; it is also the full
        /// constructor's one required argument.
        /// </summary>
        [JsonProperty(PropertyName = "SearchIsInDrtArea")]
        public bool SearchIsInDrtArea { get; set; }

        [JsonProperty(PropertyName = "OriginalEnquiry")]
        public JourneyEnquiry OriginalEnquiry { get; set; }

        [JsonProperty(PropertyName = "Messages")]
        public System.Collections.Generic.IList<TravelMessage> Messages { get; set; }

        [JsonProperty(PropertyName = "DrtOperators")]
        public System.Collections.Generic.IList<DrtOperator> DrtOperators { get; set; }

        /// <summary>
        /// Validate the object.
        /// </summary>
        /// <exception cref="ValidationException">
        /// Thrown if validation fails
        /// </exception>
        public virtual void Validate()
        {
            // A null list and null entries are both skipped, so a response with no itineraries
            // passes. Messages, DrtOperators and OriginalEnquiry are not checked here.
            if (Itineraries != null)
            {
                foreach (var element in Itineraries)
                {
                    if (element != null)
                    {
                        // A ValidationException from an itinerary propagates out of Validate and
                        // stops the loop at that element.
                        element.Validate();
                    }
                }
            }
        }
    }
}
