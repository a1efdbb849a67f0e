namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines values for ServiceType.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ServiceType
    {
        /// <summary>
        /// Each member is written to and read from JSON by its EnumMember name, not its numeric
        /// value, so renaming the member alone keeps the wire text.
        /// </summary>
        [EnumMember(Value = "Regular")]
        Regular,
        [EnumMember(Value = "Express")]
        Express,
        // A name assigned another member is the app's name for that value.
        RapidBus = Express,
        [EnumMember(Value = "NightLink")]
        NightLink,
        NightBus = NightLink,
        [EnumMember(Value = "School")]
        School,
        SchoolBus = School,
        school = School,
        [EnumMember(Value = "Industrial")]
        Industrial,
        [EnumMember(Value = "All")]
        All
    }
}
