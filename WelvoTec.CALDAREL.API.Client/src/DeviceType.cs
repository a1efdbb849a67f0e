/*
 * Client device platforms, serialized as strings by StringEnumConverter using the EnumMember
 * values. Unknown is 0, so an unset or default field reads as Unknown.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime;
    using System.Runtime.Serialization;
    [JsonConverter(typeof(StringEnumConverter))]
    public enum DeviceType
    {
        [EnumMember(Value = "Unknown")]
        Unknown,
        [EnumMember(Value = "AppleiOS")]
        AppleiOS,
        [EnumMember(Value = "Android")]
        Android,
        [EnumMember(Value = "WindowsMobile")]
        WindowsMobile
    }
}
