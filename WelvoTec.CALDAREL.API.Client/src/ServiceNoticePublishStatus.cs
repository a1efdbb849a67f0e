/*
 * Publication states of a service notice, sent as EnumMember strings. Draft is 0, so a notice with
 * no status set reads as Draft.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime;
    using System.Runtime.Serialization;
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ServiceNoticePublishStatus
    {
        [EnumMember(Value = "Draft")]
        Draft,
        [EnumMember(Value = "Published")]
        Published,
        [EnumMember(Value = "Archived")]
        Archived
    }
}
