namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// The days on which notifications may be sent.
    /// </summary>
    public partial class DaysOfWeek
    {
        /// <summary>
        /// Initializes a new instance of the DaysOfWeek class.
        /// </summary>
        public DaysOfWeek()
        {
            CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the DaysOfWeek class.
        /// </summary>
        public DaysOfWeek(bool? monday = default(bool?), bool? tuesday = default(bool?), bool? wednesday = default(bool?), bool? thursday = default(bool?), bool? friday = default(bool?), bool? saturday = default(bool?), bool? sunday = default(bool?))
        {
            Monday = monday;
            Tuesday = tuesday;
            Wednesday = wednesday;
            Thursday = thursday;
            Friday = friday;
            Saturday = saturday;
            Sunday = sunday;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();

        [JsonProperty(PropertyName = "Monday")]
        public bool? Monday { get; set; }

        [JsonProperty(PropertyName = "Tuesday")]
        public bool? Tuesday { get; set; }

        [JsonProperty(PropertyName = "Wednesday")]
        public bool? Wednesday { get; set; }

        [JsonProperty(PropertyName = "Thursday")]
        public bool? Thursday { get; set; }

        [JsonProperty(PropertyName = "Friday")]
        public bool? Friday { get; set; }

        [JsonProperty(PropertyName = "Saturday")]
        public bool? Saturday { get; set; }

        [JsonProperty(PropertyName = "Sunday")]
        public bool? Sunday { get; set; }
    }
}
