/*
 * Maps ServiceAlertEffect values to wire strings and back, inserting underscores between words, so
 * STOPMOVED becomes "STOP_MOVED" and "STOP_MOVED" parses to STOPMOVED. The nullable overload
 * forwards to the plain one, and ParseServiceAlertEffect reverses the plain one for each of the
 * eleven listed members. A null, unknown or differently cased value produces null rather than an
 * exception.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    /// <summary>
    /// Defines values for ServiceAlertEffect.
    /// </summary>
    internal static class ServiceAlertEffectEnumExtension
    {
        internal static string ToSerializedValue(this ServiceAlertEffect? value)
        {
            // Null short-circuits to null; a present value is unwrapped with .Value so the
            // non-nullable overload does the mapping.
            return value == null ? (string)null : value.Value.ToSerializedValue();
        }
        
        internal static string ToSerializedValue(this ServiceAlertEffect value)
        {
            switch( value )
            {
                case ServiceAlertEffect.NOSERVICE:
                    return "NO_SERVICE";
                case ServiceAlertEffect.REDUCEDSERVICE:
                    return "REDUCED_SERVICE";
                case ServiceAlertEffect.SIGNIFICANTDELAYS:
                    return "SIGNIFICANT_DELAYS";
                case ServiceAlertEffect.DETOUR:
                    return "DETOUR";
                case ServiceAlertEffect.ADDITIONALSERVICE:
                    return "ADDITIONAL_SERVICE";
                case ServiceAlertEffect.MODIFIEDSERVICE:
                    return "MODIFIED_SERVICE";
                case ServiceAlertEffect.OTHEREFFECT:
                    return "OTHER_EFFECT";
                case ServiceAlertEffect.UNKNOWNEFFECT:
                    return "UNKNOWN_EFFECT";
                case ServiceAlertEffect.STOPMOVED:
                    return "STOP_MOVED";
                case ServiceAlertEffect.NOEFFECT:
                    return "NO_EFFECT";
                case ServiceAlertEffect.ACCESSIBILITYISSUE:
                    return "ACCESSIBILITY_ISSUE";
            }
            // An enum value outside the eleven cases, such as an integer cast to the type, falls
            // out of the switch and serializes as null.
            return null;
        }
        
        internal static ServiceAlertEffect? ParseServiceAlertEffect(this string value)
        {
            // Matching is exact and case-sensitive: "NO_EFFECT" gives NOEFFECT, but "No_Effect" or
            // the member name "NOEFFECT" falls through.
            switch( value )
            {
                case "NO_SERVICE":
                    return ServiceAlertEffect.NOSERVICE;
                case "REDUCED_SERVICE":
                    return ServiceAlertEffect.REDUCEDSERVICE;
                case "SIGNIFICANT_DELAYS":
                    return ServiceAlertEffect.SIGNIFICANTDELAYS;
                case "DETOUR":
                    return ServiceAlertEffect.DETOUR;
                case "ADDITIONAL_SERVICE":
                    return ServiceAlertEffect.ADDITIONALSERVICE;
                case "MODIFIED_SERVICE":
                    return ServiceAlertEffect.MODIFIEDSERVICE;
                case "OTHER_EFFECT":
                    return ServiceAlertEffect.OTHEREFFECT;
                case "UNKNOWN_EFFECT":
                    return ServiceAlertEffect.UNKNOWNEFFECT;
                case "STOP_MOVED":
                    return ServiceAlertEffect.STOPMOVED;
                case "NO_EFFECT":
                    return ServiceAlertEffect.NOEFFECT;
                case "ACCESSIBILITY_ISSUE":
                    return ServiceAlertEffect.ACCESSIBILITYISSUE;
            }
            // Null here means the text was not one of the eleven wire strings, including a null or
            // empty input.
            return null;
        }
    }
}
