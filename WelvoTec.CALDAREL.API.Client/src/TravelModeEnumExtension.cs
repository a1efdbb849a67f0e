/*
 * Converts TravelMode values to and from their wire strings, which are the member names spelled
 * exactly. The nullable overload unwraps its value and delegates to the non-nullable one, and
 * ParseTravelMode inverts the same table, so each of the seven listed members comes back unchanged
 * from a round trip.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;

    /// <summary>
    /// Extension methods for TravelMode.
    /// </summary>
    internal static class TravelModeEnumExtension
    {
        internal static string ToSerializedValue(this TravelMode? value)
        {
            // A null input yields null rather than a string, so an absent mode stays absent.
            return value == null ? null : ((TravelMode)value).ToSerializedValue();
        }

        internal static string ToSerializedValue(this TravelMode value)
        {
            switch( value )
            {
                case TravelMode.None:
                    return "None";
                case TravelMode.Bus:
                    return "Bus";
                case TravelMode.Ferry:
                    return "Ferry";
                case TravelMode.Train:
                    return "Train";
                case TravelMode.Walk:
                    return "Walk";
                case TravelMode.Tram:
                    return "Tram";
                case TravelMode.WestCoastExpress:
                    return "WestCoastExpress";
            }
            // Reached only for a value outside the seven cases, such as an integer cast to
            // TravelMode; the caller gets null, not an exception.
            return null;
        }

        internal static TravelMode? ParseTravelMode(this string value)
        {
            switch (value)
            {
                case "None":
                    return TravelMode.None;
                case "Bus":
                    return TravelMode.Bus;
                case "Ferry":
                    return TravelMode.Ferry;
                case "Train":
                    return TravelMode.Train;
                case "Walk":
                    return TravelMode.Walk;
                case "Tram":
                    return TravelMode.Tram;
                case "WestCoastExpress":
                    return TravelMode.WestCoastExpress;
            }
            // Matching is exact and case-sensitive: "bus", " Bus" or a null string all fall
            // through to null.
            return null;
        }
    }
}
