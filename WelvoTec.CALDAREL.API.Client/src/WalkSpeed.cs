/*
 * Walking speed choices, read from and written to JSON as the strings "Slow", "Normal" or "Fast"
 * by the string enum converter.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines values for WalkSpeed.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum WalkSpeed
    {
        [EnumMember(Value = "Slow")]
        Slow,
        [EnumMember(Value = "Normal")]
        Normal,
        [EnumMember(Value = "Fast")]
        Fast
    }
}
