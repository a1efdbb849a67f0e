namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime;
    using System.Runtime.Serialization;

    /// <summary>
    /// Used as a search filter and sent as its EnumMember string.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum SearchType
    {
        /// <summary>
        /// Landmark is the default value, so a filter entry that is never set asks for landmarks.
        /// </summary>
        [EnumMember(Value = "Landmark")]
        Landmark,
        [EnumMember(Value = "StreetAddress")]
        StreetAddress,
        [EnumMember(Value = "Stop")]
        Stop,
        [EnumMember(Value = "GeographicPosition")]
        GeographicPosition,
        [EnumMember(Value = "Line")]
        Line,
        [EnumMember(Value = "Route")]
        Route,
        [EnumMember(Value = "External")]
        External,
        /// <summary>
        /// All is one more value, not a combination of flags.
        /// </summary>
        [EnumMember(Value = "All")]
        All
    }
}
