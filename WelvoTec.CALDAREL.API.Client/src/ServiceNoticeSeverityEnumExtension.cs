/*
 * Converts ServiceNoticeSeverity to and from strings identical to the member names, so Minor maps
 * to "Minor" and "Minor" parses back to Minor. The nullable overload forwards present values to
 * the plain one, and both the serializer and the parser return null for anything outside the four
 * listed cases.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    /// <summary>
    /// Defines values for ServiceNoticeSeverity.
    /// </summary>
    internal static class ServiceNoticeSeverityEnumExtension
    {
        internal static string ToSerializedValue(this ServiceNoticeSeverity? value)
        {
            // Unwrapping with .Value routes to the non-nullable overload; a null severity
            // serializes to null.
            return value == null ? (string)null : value.Value.ToSerializedValue();
        }
        
        internal static string ToSerializedValue(this ServiceNoticeSeverity value)
        {
            switch( value )
            {
                case ServiceNoticeSeverity.Major:
                    return "Major";
                case ServiceNoticeSeverity.Minor:
                    return "Minor";
                case ServiceNoticeSeverity.Informative:
                    return "Informative";
                case ServiceNoticeSeverity.Maintenance:
                    return "Maintenance";
            }
            return null;
        }
        
        internal static ServiceNoticeSeverity? ParseServiceNoticeSeverity(this string value)
        {
            // Exact, case-sensitive match: "Maintenance" parses, "maintenance", an empty string or
            // null do not and yield null.
            switch( value )
            {
                case "Major":
                    return ServiceNoticeSeverity.Major;
                case "Minor":
                    return ServiceNoticeSeverity.Minor;
                case "Informative":
                    return ServiceNoticeSeverity.Informative;
                case "Maintenance":
                    return ServiceNoticeSeverity.Maintenance;
            }
            return null;
        }
    }
}
