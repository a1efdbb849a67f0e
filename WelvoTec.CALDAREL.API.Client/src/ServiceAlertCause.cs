/*
 * Alert causes whose JSON strings keep underscores, such as UNKNOWN_CAUSE, while the C# names drop
 * them. StringEnumConverter reads and writes the EnumMember value.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime;
    using System.Runtime.Serialization;
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ServiceAlertCause
    {
        /// <summary>
        /// UNKNOWNCAUSE is 0, the value of an unset field. The numbers are only declaration order,
        /// up to MEDICALEMERGENCY at 11.
        /// </summary>
        [EnumMember(Value = "UNKNOWN_CAUSE")]
        UNKNOWNCAUSE,
        [EnumMember(Value = "OTHER_CAUSE")]
        OTHERCAUSE,
        [EnumMember(Value = "TECHNICAL_PROBLEM")]
        TECHNICALPROBLEM,
        [EnumMember(Value = "STRIKE")]
        STRIKE,
        [EnumMember(Value = "DEMONSTRATION")]
        DEMONSTRATION,
        [EnumMember(Value = "ACCIDENT")]
        ACCIDENT,
        [EnumMember(Value = "HOLIDAY")]
        HOLIDAY,
        [EnumMember(Value = "WEATHER")]
        WEATHER,
        [EnumMember(Value = "MAINTENANCE")]
        MAINTENANCE,
        [EnumMember(Value = "CONSTRUCTION")]
        CONSTRUCTION,
        [EnumMember(Value = "POLICE_ACTIVITY")]
        POLICEACTIVITY,
        [EnumMember(Value = "MEDICAL_EMERGENCY")]
        MEDICALEMERGENCY
    }
}
