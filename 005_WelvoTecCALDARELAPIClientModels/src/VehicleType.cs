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
        /// <summary>
        /// None is member zero and thus the default of an unset VehicleType; the members match
        /// TravelMode by name and order.
        /// </summary>
        [EnumMember(Value = "None")]
        None,
        [EnumMember(Value = "Bus")]
        Bus,
        [EnumMember(Value = "Ferry")]
        Ferry,
        [EnumMember(Value = "Train")]
        Train,
        [EnumMember(Value = "Walk")]
        Walk,
        [EnumMember(Value = "Tram")]
        Tram
    }
}
