/*
 * Vehicle types exchanged as JSON; StringEnumConverter writes each as its EnumMember string, and
 * alias names share values with the members they are assigned.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines values for VehicleType.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum VehicleType
    {
        [EnumMember(Value = "None")]
        None,
        // A name assigned another member is the app's name for that value.
        Unknown = None,
        UNSET = None,
        /// <summary>
        /// Bus is 1: an implicit value is one more than the member just before it, here UNSET at 0.
        /// </summary>
        [EnumMember(Value = "Bus")]
        Bus,
        BUS = Bus,
        bus = Bus,
        StandardBus = Bus,
        /// <summary>
        /// Ferry is 2, after StandardBus at 1; likewise Train is 3, Walk 4 and Tram 5.
        /// </summary>
        [EnumMember(Value = "Ferry")]
        Ferry,
        FERRY = Ferry,
        ferry = Ferry,
        SeaBus = Ferry,
        Seabus = Ferry,
        [EnumMember(Value = "Train")]
        Train,
        TRAIN = Train,
        train = Train,
        SkyTrain = Train,
        [EnumMember(Value = "Walk")]
        Walk,
        WALK = Walk,
        walk = Walk,
        Foot = Walk,
        [EnumMember(Value = "Tram")]
        Tram,
        TRAM = Tram,
        tram = Tram,
        [EnumMember(Value = "AllModes")]
        AllModes,
        Any = AllModes,
        /// <summary>
        /// WestCoastExpress is 7, following Any at 6; cycle, FREQUENT_TRANSIT_NETWORK and AUTOMATIC
        /// take 8, 9 and 10.
        /// </summary>
        [EnumMember(Value = "WestCoastExpress")]
        WestCoastExpress,
        [EnumMember(Value = "cycle")]
        cycle,
        [EnumMember(Value = "FREQUENT_TRANSIT_NETWORK")]
        FREQUENT_TRANSIT_NETWORK,
        [EnumMember(Value = "AUTOMATIC")]
        AUTOMATIC
    }
}
