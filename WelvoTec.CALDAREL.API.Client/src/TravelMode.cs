namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines values for TravelMode.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum TravelMode
    {
        /// <summary>
        /// None is the first member, so it is the default value of an unset TravelMode field.
        /// </summary>
        [EnumMember(Value = "None")]
        None,
        // A name assigned another member is the app's name for that value.
        Unknown = None,
        [EnumMember(Value = "Bus")]
        Bus,
        [EnumMember(Value = "Ferry")]
        Ferry,
        SeaBus = Ferry,
        [EnumMember(Value = "Train")]
        Train,
        SkyTrain = Train,
        [EnumMember(Value = "Walk")]
        Walk,
        [EnumMember(Value = "Tram")]
        Tram,
        [EnumMember(Value = "WestCoastExpress")]
        WestCoastExpress
    }
}
