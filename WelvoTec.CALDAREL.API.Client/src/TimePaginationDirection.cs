/*
 * Direction values for time-based paging, serialized as their EnumMember strings by
 * StringEnumConverter.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines values for TimePaginationDirection.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum TimePaginationDirection
    {
        /// <summary>
        /// Before is 0 and so the default.
        /// </summary>
        [EnumMember(Value = "Before")]
        Before,
        [EnumMember(Value = "After")]
        After
    }
}
