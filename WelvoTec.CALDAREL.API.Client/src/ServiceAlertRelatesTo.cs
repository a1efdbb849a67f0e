/*
 * Converts the three alert scopes to and from their text form. Json.NET writes each member using
 * its EnumMember value, and the internal extensions produce the same strings for manual use. The
 * nullable overload passes null through, and the parser returns null for any string it does not
 * recognise.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines values for ServiceAlertRelatesTo.
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum ServiceAlertRelatesTo
    {
        [EnumMember(Value = "Routes")]
        Routes,
        [EnumMember(Value = "Regions")]
        Regions,
        [EnumMember(Value = "All")]
        All
    }
    internal static class ServiceAlertRelatesToEnumExtension
    {
        internal static string ToSerializedValue(this ServiceAlertRelatesTo? value)
        {
            return value == null ? null : ((ServiceAlertRelatesTo)value).ToSerializedValue();
        }
        
        internal static string ToSerializedValue(this ServiceAlertRelatesTo value)
        {
            switch( value )
            {
                case ServiceAlertRelatesTo.Routes:
                    return "Routes";
                case ServiceAlertRelatesTo.Regions:
                    return "Regions";
                case ServiceAlertRelatesTo.All:
                    return "All";
            }
            // Reached only for a value outside the three named members, such as a cast integer
            // like (ServiceAlertRelatesTo)7.
            return null;
        }

        internal static ServiceAlertRelatesTo? ParseServiceAlertRelatesTo(this string value)
        {
            // Matching is exact and case-sensitive, so "routes", " All" or a null string all fall
            // through to null.
            switch( value )
            {
                case "Routes":
                    return ServiceAlertRelatesTo.Routes;
                case "Regions":
                    return ServiceAlertRelatesTo.Regions;
                case "All":
                    return ServiceAlertRelatesTo.All;
            }
            return null;
        }
    }
}
