/*
 * Converts ServiceAlertCause values to and from their wire strings, which are the member names
 * with an underscore between words, such as TECHNICALPROBLEM and "TECHNICAL_PROBLEM". The nullable
 * ToSerializedValue hands non-null values to the plain overload, and ParseServiceAlertCause is its
 * inverse, so parsing the string of any of the twelve listed members gives back that member.
 * Unmatched input yields null in both directions rather than an exception.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    /// <summary>
    /// Defines values for ServiceAlertCause.
    /// </summary>
    internal static class ServiceAlertCauseEnumExtension
    {
        internal static string ToSerializedValue(this ServiceAlertCause? value)
        {
            // A null input returns null; otherwise .Value unwraps the nullable so the call binds
            // to the non-nullable overload below instead of recursing into this one.
            return value == null ? (string)null : value.Value.ToSerializedValue();
        }
        
        internal static string ToSerializedValue(this ServiceAlertCause value)
        {
            switch( value )
            {
                case ServiceAlertCause.UNKNOWNCAUSE:
                    return "UNKNOWN_CAUSE";
                case ServiceAlertCause.OTHERCAUSE:
                    return "OTHER_CAUSE";
                case ServiceAlertCause.TECHNICALPROBLEM:
                    return "TECHNICAL_PROBLEM";
                case ServiceAlertCause.STRIKE:
                    return "STRIKE";
                case ServiceAlertCause.DEMONSTRATION:
                    return "DEMONSTRATION";
                case ServiceAlertCause.ACCIDENT:
                    return "ACCIDENT";
                case ServiceAlertCause.HOLIDAY:
                    return "HOLIDAY";
                case ServiceAlertCause.WEATHER:
                    return "WEATHER";
                case ServiceAlertCause.MAINTENANCE:
                    return "MAINTENANCE";
                case ServiceAlertCause.CONSTRUCTION:
                    return "CONSTRUCTION";
                case ServiceAlertCause.POLICEACTIVITY:
                    return "POLICE_ACTIVITY";
                case ServiceAlertCause.MEDICALEMERGENCY:
                    return "MEDICAL_EMERGENCY";
            }
            // Reached by an integer cast to the enum that matches none of the twelve cases, so
            // such a value serializes to null instead of throwing.
            return null;
        }
        
        internal static ServiceAlertCause? ParseServiceAlertCause(this string value)
        {
            // The string switch compares exactly, case included: "POLICE_ACTIVITY" gives
            // POLICEACTIVITY, while "police_activity", "POLICEACTIVITY", an empty string or null
            // match no case.
            switch( value )
            {
                case "UNKNOWN_CAUSE":
                    return ServiceAlertCause.UNKNOWNCAUSE;
                case "OTHER_CAUSE":
                    return ServiceAlertCause.OTHERCAUSE;
                case "TECHNICAL_PROBLEM":
                    return ServiceAlertCause.TECHNICALPROBLEM;
                case "STRIKE":
                    return ServiceAlertCause.STRIKE;
                case "DEMONSTRATION":
                    return ServiceAlertCause.DEMONSTRATION;
                case "ACCIDENT":
                    return ServiceAlertCause.ACCIDENT;
                case "HOLIDAY":
                    return ServiceAlertCause.HOLIDAY;
                case "WEATHER":
                    return ServiceAlertCause.WEATHER;
                case "MAINTENANCE":
                    return ServiceAlertCause.MAINTENANCE;
                case "CONSTRUCTION":
                    return ServiceAlertCause.CONSTRUCTION;
                case "POLICE_ACTIVITY":
                    return ServiceAlertCause.POLICEACTIVITY;
                case "MEDICAL_EMERGENCY":
                    return ServiceAlertCause.MEDICALEMERGENCY;
            }
            // Unrecognised text yields null, so a caller must treat null as not parsed rather than
            // as some default cause.
            return null;
        }
    }
}
