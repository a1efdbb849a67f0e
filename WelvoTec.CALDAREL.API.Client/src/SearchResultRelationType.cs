namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime;
    using System.Runtime.Serialization;
    /// <summary>
    /// Exchanged as text; Self is the default of an unset field.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum SearchResultRelationType
    {
        [EnumMember(Value = "Self")]
        Self,
        [EnumMember(Value = "Parent")]
        Parent,
        // A name assigned another member is the app's name for that value.
        ChildOf = Parent,
        [EnumMember(Value = "Sibling")]
        Sibling,
        [EnumMember(Value = "Child")]
        Child,
        [EnumMember(Value = "Stop")]
        Stop
    }
}
