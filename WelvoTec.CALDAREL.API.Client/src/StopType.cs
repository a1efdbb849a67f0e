namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines values for StopType.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum StopType
    {
        /// <summary>
        /// The EnumMember text must match the service's JSON exactly, as the converter reads and
        /// writes it.
        /// </summary>
        [EnumMember(Value = "Bus")]
        Bus,
        // A name assigned another member is the app's name for that value.
        BUS = Bus,
        [EnumMember(Value = "Train")]
        Train,
        TRAIN = Train,
        SkyTrain = Train,
        [EnumMember(Value = "Ferry")]
        Ferry,
        FERRY = Ferry,
        SeaBus = Ferry,
        [EnumMember(Value = "Tram")]
        Tram,
        TRAM = Tram,
        [EnumMember(Value = "WestCoastExpress")]
        WestCoastExpress
    }
}
