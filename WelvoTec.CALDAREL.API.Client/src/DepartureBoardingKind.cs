/*
 * Boarding kinds, sent as JSON strings from each EnumMember value. An alias shares its target's
 * number: for example, Both and NormalStop are both 3.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime;
    using System.Runtime.Serialization;
    [JsonConverter(typeof(StringEnumConverter))]
    public enum DepartureBoardingKind
    {
        [EnumMember(Value = "None")]
        None,
        // A name assigned another member is the app's name for that value.
        NotOnPattern = None,
        [EnumMember(Value = "Boarding")]
        Boarding,
        [EnumMember(Value = "Alighting")]
        Alighting,
        DropOffOnly = Alighting,
        /// <summary>
        /// Alighting, DropOffOnly and CanDebarkOnly are all 2, so a switch may use only one of them
        /// as a case label.
        /// </summary>
        CanDebarkOnly = Alighting,
        [EnumMember(Value = "Both")]
        Both,
        NormalStop = Both
    }
}
