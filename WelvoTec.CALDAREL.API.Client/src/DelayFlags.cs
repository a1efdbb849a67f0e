namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime;
    using System.Runtime.Serialization;
    /// <summary>
    /// Values travel as the EnumMember strings; a member added here must also exist on the service,
    /// or parsing its text fails.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum DelayFlags
    {
        /// <summary>
        /// None is the default value, so an unset field reads as no delay.
        /// </summary>
        [EnumMember(Value = "None")]
        None,
        [EnumMember(Value = "UnknownReason")]
        UnknownReason,
        [EnumMember(Value = "OffRoute")]
        OffRoute,
        [EnumMember(Value = "InCongestion")]
        InCongestion,
        // A name assigned another member is the app's name for that value.
        HeavyTrafic = InCongestion
    }
}
