/*
 * Notice severities serialized as EnumMember strings. C# is case-sensitive, so MAJOR and Major are
 * distinct names for 0, MINOR is an alias for 1 and INFORMATION for 2.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime;
    using System.Runtime.Serialization;
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ServiceNoticeSeverity
    {
        [EnumMember(Value = "Major")]
        Major,
        // A name assigned another member is the app's name for that value.
        MAJOR = Major,
        [EnumMember(Value = "Minor")]
        Minor,
        MINOR = Minor,
        [EnumMember(Value = "Informative")]
        Informative,
        INFORMATION = Informative,
        /// <summary>
        /// Maintenance, which is 3, has no alias.
        /// </summary>
        [EnumMember(Value = "Maintenance")]
        Maintenance
    }
}
