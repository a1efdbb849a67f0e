/*
 * Converts ServiceType to and from strings equal to its member names, so NightLink maps to
 * "NightLink" and "NightLink" parses back to NightLink. The nullable overload forwards present
 * values to the plain one, and ParseServiceType reverses it for all six listed members, including
 * All. Unlisted enum values and unmatched text both give null.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    /// <summary>
    /// Defines values for ServiceType.
    /// </summary>
    internal static class ServiceTypeEnumExtension
    {
        internal static string ToSerializedValue(this ServiceType? value)
        {
            // A null input returns null; .Value makes the call bind to the non-nullable overload.
            return value == null ? (string)null : value.Value.ToSerializedValue();
        }
        
        internal static string ToSerializedValue(this ServiceType value)
        {
            switch( value )
            {
                case ServiceType.Regular:
                    return "Regular";
                case ServiceType.Express:
                    return "Express";
                case ServiceType.NightLink:
                    return "NightLink";
                case ServiceType.School:
                    return "School";
                case ServiceType.Industrial:
                    return "Industrial";
                case ServiceType.All:
                    return "All";
            }
            // An integer cast to ServiceType that matches no case serializes to null.
            return null;
        }
        
        internal static ServiceType? ParseServiceType(this string value)
        {
            // Case-sensitive exact match: "nightlink" or "Night Link" returns null, as does a null
            // string.
            switch( value )
            {
                case "Regular":
                    return ServiceType.Regular;
                case "Express":
                    return ServiceType.Express;
                case "NightLink":
                    return ServiceType.NightLink;
                case "School":
                    return ServiceType.School;
                case "Industrial":
                    return ServiceType.Industrial;
                case "All":
                    return ServiceType.All;
            }
            return null;
        }
    }
}
