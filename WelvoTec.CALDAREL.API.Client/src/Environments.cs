/*
 * Named environments serialized as the EnumMember strings. App is 0 and there is no unknown
 * member, so default(Environments) or an unset field means App.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime;
    using System.Runtime.Serialization;
    [JsonConverter(typeof(StringEnumConverter))]
    public enum Environments
    {
        [EnumMember(Value = "App")]
        App,
        [EnumMember(Value = "CMS")]
        CMS,
        [EnumMember(Value = "JourneyPlanner")]
        JourneyPlanner,
        [EnumMember(Value = "WebFramework")]
        WebFramework
    }
}
