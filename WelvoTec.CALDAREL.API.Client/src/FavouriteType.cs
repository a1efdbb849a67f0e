namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime;
    using System.Runtime.Serialization;
    /// <summary>
    /// Exchanged as text; renaming an EnumMember value breaks round trips with stored or server
    /// data.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum FavouriteType
    {
        /// <summary>
        /// Stop is the default, so an unset favourite type serializes as "Stop".
        /// </summary>
        [EnumMember(Value = "Stop")]
        Stop,
        [EnumMember(Value = "Station")]
        Station,
        [EnumMember(Value = "Route")]
        Route,
        [EnumMember(Value = "Line")]
        Line
    }
}
