namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines values for TimeMode.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum TimeMode
    {
        /// <summary>
        /// Reordering members changes their numbers but not their JSON names, which come from
        /// EnumMember.
        /// </summary>
        [EnumMember(Value = "LeaveAfter")]
        LeaveAfter,
        // A name assigned another member is the app's name for that value.
        Leave = LeaveAfter,
        [EnumMember(Value = "ArriveBefore")]
        ArriveBefore,
        Arrive = ArriveBefore,
        [EnumMember(Value = "FirstServices")]
        FirstServices,
        [EnumMember(Value = "LastServices")]
        LastServices,
        LastServiceDeparture = LastServices
    }
}
