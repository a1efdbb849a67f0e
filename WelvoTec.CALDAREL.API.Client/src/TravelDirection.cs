/*
 * Travel direction values exchanged as JSON; StringEnumConverter writes each as its EnumMember
 * string. Values run implicitly from North at 0, and the last three names share one value.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines values for TravelDirection.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum TravelDirection
    {
        [EnumMember(Value = "North")]
        North,
        [EnumMember(Value = "South")]
        South,
        [EnumMember(Value = "East")]
        East,
        [EnumMember(Value = "West")]
        West,
        [EnumMember(Value = "Inbound")]
        Inbound,
        [EnumMember(Value = "Outbound")]
        Outbound,
        [EnumMember(Value = "Inward")]
        Inward,
        [EnumMember(Value = "Outward")]
        Outward,
        [EnumMember(Value = "Upward")]
        Upward,
        [EnumMember(Value = "Downward")]
        Downward,
        [EnumMember(Value = "Clockwise")]
        Clockwise,
        [EnumMember(Value = "Counterclockwise")]
        Counterclockwise,
        [EnumMember(Value = "Direction1")]
        Direction1,
        [EnumMember(Value = "Direction2")]
        Direction2,
        /// <summary>
        /// Null is 14, following Direction2 at 13; its JSON text is the string "Null", not a JSON
        /// null.
        /// </summary>
        [EnumMember(Value = "Null")]
        Null,
        // A name assigned another member is the app's name for that value.
        None = Null,
        /// <summary>
        /// NotApplicable also equals 14, so it compares equal to Null and None.
        /// </summary>
        NotApplicable = Null
    }
}
