namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Itinerary.
    /// </summary>
    public partial class Itinerary
    {
        /// <summary>
        /// Initializes a new instance of the Itinerary class.
        /// </summary>
        public Itinerary()
        {
            CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the Itinerary class.
        /// </summary>
        public Itinerary(int durationMins, System.DateTime endTimeUtc, Fare fare, System.DateTime firstDepartureTimeUtc, System.DateTime lastArrivalTimeUtc, System.Collections.Generic.IList<Leg> legs, System.DateTime startTimeUtc, int transfers, ServiceNoticeSeverity? maxNoticeSeverity = default(ServiceNoticeSeverity?), System.Collections.Generic.IList<TravelMessage> messages = default(System.Collections.Generic.IList<TravelMessage>))
        {
            // The required value-type arguments come first and the optional ones last, because C#
            // requires optional parameters to follow required ones.
            DurationMins = durationMins;
            EndTimeUtc = endTimeUtc;
            Fare = fare;
            FirstDepartureTimeUtc = firstDepartureTimeUtc;
            LastArrivalTimeUtc = lastArrivalTimeUtc;
            // Legs is stored as given; Validate rejects null but accepts an empty list.
            Legs = legs;
            StartTimeUtc = startTimeUtc;
            Transfers = transfers;
            // MaxNoticeSeverity and Messages are optional and may stay null after construction.
            MaxNoticeSeverity = maxNoticeSeverity;
            Messages = messages;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();

        /// <summary>
        /// Gets or sets duration mins
        /// </summary>
        [JsonProperty(PropertyName = "DurationMins")]
        public int DurationMins { get; set; }

        /// <summary>
        /// Gets or sets end time UTC
        /// </summary>
        [JsonProperty(PropertyName = "EndTimeUtc")]
        public System.DateTime EndTimeUtc { get; set; }

        /// <summary>
        /// Gets or sets fare
        /// </summary>
        [JsonProperty(PropertyName = "Fare")]
        public Fare Fare { get; set; }

        /// <summary>
        /// Gets or sets first departure time UTC
        /// </summary>
        [JsonProperty(PropertyName = "FirstDepartureTimeUtc")]
        public System.DateTime FirstDepartureTimeUtc { get; set; }

        /// <summary>
        /// Gets or sets last arrival time UTC
        /// </summary>
        [JsonProperty(PropertyName = "LastArrivalTimeUtc")]
        public System.DateTime LastArrivalTimeUtc { get; set; }

        /// <summary>
        /// Gets or sets a list of legs for this itinerary
        /// </summary>
        [JsonProperty(PropertyName = "Legs")]
        public System.Collections.Generic.IList<Leg> Legs { get; set; }

        /// <summary>
        /// Gets or sets start time UTC
        /// </summary>
        [JsonProperty(PropertyName = "StartTimeUtc")]
        public System.DateTime StartTimeUtc { get; set; }

        /// <summary>
        /// Gets or sets transfers
        /// </summary>
        [JsonProperty(PropertyName = "Transfers")]
        public int Transfers { get; set; }

        /// <summary>
        /// Gets or sets max notice severity
        /// </summary>
        [JsonProperty(PropertyName = "MaxNoticeSeverity")]
        public ServiceNoticeSeverity? MaxNoticeSeverity { get; set; }

        /// <summary>
        /// Gets or sets messages
        /// </summary>
        [JsonProperty(PropertyName = "Messages")]
        public System.Collections.Generic.IList<TravelMessage> Messages { get; set; }

        /// <summary>
        /// Validate the object.
        /// </summary>
        /// <exception cref="Microsoft.Rest.ValidationException">
        /// Thrown if validation fails
        /// </exception>
        public virtual void Validate()
        {
            // Both required references are checked before any nested validation, so a missing Fare
            // or Legs is reported first.
            if (Fare == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "Fare");
            }
            if (Legs == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "Legs");
            }
            // After the checks above Fare is never null here; the guard only mirrors the pattern
            // used for optional members.
            if (Fare != null)
            {
                Fare.Validate();
            }
            if (Legs != null)
            {
                // Null entries in Legs are skipped rather than rejected, so a list such as [leg,
                // null] passes if the real leg is valid.
                foreach (var element in Legs)
                {
                    if (element != null)
                    {
                        // The first invalid leg throws and stops validation of the rest.
                        element.Validate();
                    }
                }
            }
        }
    }
}
