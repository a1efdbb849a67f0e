/*
 * Timetable adjustment states exchanged as JSON; StringEnumConverter writes each as its EnumMember
 * string, not its integer.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines values for TimetableAdjustmentState.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum TimetableAdjustmentState
    {
        /// <summary>
        /// Enroute is 0, so a state field that is never set reads as Enroute; the others count up
        /// to New at 7.
        /// </summary>
        [EnumMember(Value = "Enroute")]
        Enroute,
        [EnumMember(Value = "AtStop")]
        AtStop,
        [EnumMember(Value = "Departed")]
        Departed,
        [EnumMember(Value = "Cancelled")]
        Cancelled,
        [EnumMember(Value = "Left")]
        Left,
        [EnumMember(Value = "Adjusted")]
        Adjusted,
        [EnumMember(Value = "Skipped")]
        Skipped,
        [EnumMember(Value = "New")]
        New
    }
}
