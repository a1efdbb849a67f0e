/*
 * Fare kinds written to and read from JSON as the EnumMember strings. Other is 0 and so is the
 * value of an unset field.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime;
    using System.Runtime.Serialization;
    [JsonConverter(typeof(StringEnumConverter))]
    public enum FareDetailType
    {
        [EnumMember(Value = "Other")]
        Other,
        [EnumMember(Value = "GoCardAdult")]
        GoCardAdult,
        [EnumMember(Value = "GoCardConcession")]
        GoCardConcession,
        [EnumMember(Value = "GoCardAdultOffPeak")]
        GoCardAdultOffPeak,
        [EnumMember(Value = "GoCardConcessionOffPeak")]
        GoCardConcessionOffPeak,
        [EnumMember(Value = "SinglePaperAdult")]
        SinglePaperAdult,
        [EnumMember(Value = "SinglePaperConcession")]
        SinglePaperConcession,
        /// <summary>
        /// GoCardChild is 7, after the paper fares, so the numbers do not group card and paper
        /// fares into ranges. Compare names, not numeric spans.
        /// </summary>
        [EnumMember(Value = "GoCardChild")]
        GoCardChild,
        [EnumMember(Value = "GoCardChildOffPeak")]
        GoCardChildOffPeak,
        [EnumMember(Value = "SinglePaperChild")]
        SinglePaperChild
    }
}
