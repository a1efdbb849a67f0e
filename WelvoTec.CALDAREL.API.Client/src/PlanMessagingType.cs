/*
 * A single-member enum sent as the string Drt. Since Drt is 0, a default value also reads as Drt.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime;
    using System.Runtime.Serialization;
    [JsonConverter(typeof(StringEnumConverter))]
    public enum PlanMessagingType
    {
        [EnumMember(Value = "Drt")]
        Drt
    }
}
