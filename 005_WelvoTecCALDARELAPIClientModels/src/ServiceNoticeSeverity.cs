namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime;
    using System.Runtime.Serialization;
    /// <summary>
    /// Serialized by EnumMember string; Major is first, so an unset severity reads as Major.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ServiceNoticeSeverity
    {
        [EnumMember(Value = "Major")]
        Major,
        [EnumMember(Value = "Minor")]
        Minor,
        [EnumMember(Value = "Informative")]
        Informative,
        [EnumMember(Value = "Maintenance")]
        Maintenance
    }
}
