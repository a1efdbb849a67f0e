/*
 * Maps TripRelationshipType to and from the exact member-name strings used on the wire. The
 * nullable overload passes null through, and ParseTripRelationshipType inverts the switch in
 * ToSerializedValue.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;

    /// <summary>
    /// Extension methods for TripRelationshipType.
    /// </summary>
    internal static class TripRelationshipTypeEnumExtension
    {
        internal static string ToSerializedValue(this TripRelationshipType? value)
        {
            return value == null ? null : ((TripRelationshipType)value).ToSerializedValue();
        }

        internal static string ToSerializedValue(this TripRelationshipType value)
        {
            switch( value )
            {
                case TripRelationshipType.PerSchedule:
                    return "PerSchedule";
                case TripRelationshipType.Extra:
                    return "Extra";
                case TripRelationshipType.Cancelled:
                    return "Cancelled";
            }
            // Any value outside the three cases, for example an out-of-range integer cast, yields
            // null.
            return null;
        }

        internal static TripRelationshipType? ParseTripRelationshipType(this string value)
        {
            switch (value)
            {
                case "PerSchedule":
                    return TripRelationshipType.PerSchedule;
                case "Extra":
                    return TripRelationshipType.Extra;
                case "Cancelled":
                    return TripRelationshipType.Cancelled;
            }
            // Matching is case-sensitive, so "cancelled" or a null string returns null, and
            // callers must treat null as unrecognized.
            return null;
        }
    }
}
