/*
 * Location kinds serialized by name through the EnumMember strings, with None as 0 and the
 * default. Stop here is 3 while SearchResultType.Stop is 4, so convert between them by name, not
 * by cast.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime;
    using System.Runtime.Serialization;
    [JsonConverter(typeof(StringEnumConverter))]
    public enum LocationType
    {
        [EnumMember(Value = "None")]
        None,
        [EnumMember(Value = "Landmark")]
        Landmark,
        [EnumMember(Value = "StreetAddress")]
        StreetAddress,
        [EnumMember(Value = "Stop")]
        Stop,
        [EnumMember(Value = "GeographicPosition")]
        GeographicPosition,
        [EnumMember(Value = "Place")]
        Place
    }
}
