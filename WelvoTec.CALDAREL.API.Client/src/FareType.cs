namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime;
    using System.Runtime.Serialization;
    /// <summary>
    /// Serialized as the EnumMember text, so member order can change without affecting the JSON.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum FareType
    {
        [EnumMember(Value = "Free")]
        Free,
        // A name assigned another member is the app's name for that value.
        NoCharge = Free,
        [EnumMember(Value = "Standard")]
        Standard,
        [EnumMember(Value = "Prepaid")]
        Prepaid,
        /// <summary>
        /// All sits beside the single fare kinds as one more value, not as a combination of flags.
        /// </summary>
        [EnumMember(Value = "All")]
        All
    }
}
