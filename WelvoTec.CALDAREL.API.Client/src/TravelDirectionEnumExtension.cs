/*
 * Converts TravelDirection values to and from strings through explicit switch statements with one
 * arm per member, and each string equals its member's name. ToSerializedValue has a nullable
 * overload that forwards to the non-nullable one, and ParseTravelDirection is the reverse lookup.
 * Neither method throws on unmatched input; both return null instead. The class is internal, so
 * only its own assembly can call these extensions.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    internal static class TravelDirectionEnumExtension
    {
        internal static string ToSerializedValue(this TravelDirection? value)
        {
            // Null in gives null out; otherwise the value is unwrapped and handed to the
            // non-nullable overload below.
            return value.HasValue ? value.Value.ToSerializedValue() : null;
        }

        internal static string ToSerializedValue(this TravelDirection value)
        {
            switch( value )
            {
                case TravelDirection.North:
                    return "North";
                case TravelDirection.South:
                    return "South";
                case TravelDirection.East:
                    return "East";
                case TravelDirection.West:
                    return "West";
                case TravelDirection.Inbound:
                    return "Inbound";
                case TravelDirection.Outbound:
                    return "Outbound";
                case TravelDirection.Inward:
                    return "Inward";
                case TravelDirection.Outward:
                    return "Outward";
                case TravelDirection.Upward:
                    return "Upward";
                case TravelDirection.Downward:
                    return "Downward";
                case TravelDirection.Clockwise:
                    return "Clockwise";
                case TravelDirection.Counterclockwise:
                    return "Counterclockwise";
                case TravelDirection.Direction1:
                    return "Direction1";
                case TravelDirection.Direction2:
                    return "Direction2";
                case TravelDirection.Null:
                    return "Null";
                // Reached by any cast value not equal to a named member, which yields null instead
                // of throwing.
                default: return null;
            }
        }

        internal static TravelDirection? ParseTravelDirection(this string value)
        {
            // Matching is exact and case-sensitive: "Inbound" gives TravelDirection.Inbound, while
            // "inbound" or " Inbound" fall through to default and give null. A null string also
            // reaches default.
            switch( value )
            {
                case "North":
                    return TravelDirection.North;
                case "South":
                    return TravelDirection.South;
                case "East":
                    return TravelDirection.East;
                case "West":
                    return TravelDirection.West;
                case "Inbound":
                    return TravelDirection.Inbound;
                case "Outbound":
                    return TravelDirection.Outbound;
                case "Inward":
                    return TravelDirection.Inward;
                case "Outward":
                    return TravelDirection.Outward;
                case "Upward":
                    return TravelDirection.Upward;
                case "Downward":
                    return TravelDirection.Downward;
                case "Clockwise":
                    return TravelDirection.Clockwise;
                case "Counterclockwise":
                    return TravelDirection.Counterclockwise;
                case "Direction1":
                    return TravelDirection.Direction1;
                case "Direction2":
                    return TravelDirection.Direction2;
                // The text "Null" maps to the member TravelDirection.Null, which differs from the
                // null returned for unknown text, so callers must check HasValue before testing
                // for that member.
                case "Null":
                    return TravelDirection.Null;
                default: return default(TravelDirection?);
            }
        }
    }
}
