namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines values for TripRelationshipType.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum TripRelationshipType
    {
        /// <summary>
        /// Numbers follow declaration order; the JSON carries only the EnumMember names.
        /// </summary>
        [EnumMember(Value = "PerSchedule")]
        PerSchedule,
        [EnumMember(Value = "Extra")]
        Extra,
        [EnumMember(Value = "Cancelled")]
        Cancelled,
        // A name assigned another member is the app's name for that value.
        Canceled = Cancelled
    }
}
