/*
 * Alert effects serialized as underscored EnumMember strings such as NO_SERVICE, mapped by
 * StringEnumConverter to the C# names without underscores.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime;
    using System.Runtime.Serialization;
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ServiceAlertEffect
    {
        /// <summary>
        /// NOSERVICE is 0, so an unset field reads as no service rather than as UNKNOWNEFFECT,
        /// which is 7.
        /// </summary>
        [EnumMember(Value = "NO_SERVICE")]
        NOSERVICE,
        [EnumMember(Value = "REDUCED_SERVICE")]
        REDUCEDSERVICE,
        [EnumMember(Value = "SIGNIFICANT_DELAYS")]
        SIGNIFICANTDELAYS,
        [EnumMember(Value = "DETOUR")]
        DETOUR,
        [EnumMember(Value = "ADDITIONAL_SERVICE")]
        ADDITIONALSERVICE,
        [EnumMember(Value = "MODIFIED_SERVICE")]
        MODIFIEDSERVICE,
        [EnumMember(Value = "OTHER_EFFECT")]
        OTHEREFFECT,
        [EnumMember(Value = "UNKNOWN_EFFECT")]
        UNKNOWNEFFECT,
        [EnumMember(Value = "STOP_MOVED")]
        STOPMOVED,
        [EnumMember(Value = "NO_EFFECT")]
        NOEFFECT,
        /// <summary>
        /// ACCESSIBILITYISSUE is 10, the last value. Appending new members after it keeps the
        /// earlier numbers unchanged.
        /// </summary>
        [EnumMember(Value = "ACCESSIBILITY_ISSUE")]
        ACCESSIBILITYISSUE
    }
}
