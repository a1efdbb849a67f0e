/*
 * Stop relationship flag values exchanged as JSON; StringEnumConverter writes each as its
 * EnumMember string, not its number.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines values for StopRelationshipFlags.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum StopRelationshipFlags
    {
        /// <summary>
        /// None is 0, the default, so a field of this type that is never set reads as None.
        /// </summary>
        [EnumMember(Value = "None")]
        None,
        [EnumMember(Value = "PlatformChanged")]
        PlatformChanged,
        [EnumMember(Value = "Skipped")]
        Skipped,
        [EnumMember(Value = "OrderChanged")]
        OrderChanged,
        [EnumMember(Value = "Source")]
        Source,
        [EnumMember(Value = "Dest")]
        Dest
    }
}
