namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines values for SiteAlertClassName (the style class of a site alert).
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum SiteAlertClassName
    {
        [EnumMember(Value = "danger")]
        Danger,
        [EnumMember(Value = "warning")]
        Warning,
        [EnumMember(Value = "info")]
        Info,
        [EnumMember(Value = "success")]
        Success
    }
}
