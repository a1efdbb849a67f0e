/*
 * Stop relationship types carried as JSON strings through StringEnumConverter, using the
 * EnumMember text.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines values for StopRelationshipType.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum StopRelationshipType
    {
        /// <summary>
        /// PerSchedule is 0, so it is the default value.
        /// </summary>
        [EnumMember(Value = "PerSchedule")]
        PerSchedule,
        [EnumMember(Value = "AdditionToSchedule")]
        AdditionToSchedule
    }
}
