/*
 * Converts VehicleType values to and from the exact strings the service uses, in both directions.
 * The nullable overload unwraps and hands off to the non-nullable switch, and ParseVehicleType is
 * a separate switch that mirrors it. Each string must be spelled identically in both switches for
 * a value to round-trip; for example, VehicleType.AllModes serializes to "AllModes", which parses
 * back to VehicleType.AllModes.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;

    /// <summary>
    /// Extension methods for VehicleType.
    /// </summary>
    internal static class VehicleTypeEnumExtension
    {
        /// <summary>
        /// Null input maps to null, so an omitted vehicle type is never sent as "None".
        /// </summary>
        internal static string ToSerializedValue(this VehicleType? value)
        {
            // The cast unwraps the nullable so the call binds to the non-nullable overload instead
            // of recursing into this one.
            return value == null ? null : ((VehicleType)value).ToSerializedValue();
        }

        /// <summary>
        /// "None" is a real value distinct from null; members not listed return null.
        /// </summary>
        internal static string ToSerializedValue(this VehicleType value)
        {
            switch( value )
            {
                case VehicleType.None:
                    return "None";
                case VehicleType.Bus:
                    return "Bus";
                case VehicleType.Ferry:
                    return "Ferry";
                case VehicleType.Train:
                    return "Train";
                case VehicleType.Walk:
                    return "Walk";
                case VehicleType.Tram:
                    return "Tram";
                case VehicleType.AllModes:
                    return "AllModes";
                case VehicleType.WestCoastExpress:
                    return "WestCoastExpress";
                // These strings mix casings ("cycle" lowercase, others upper snake case) and must
                // be kept character for character, because parsing matches case-sensitively.
                case VehicleType.cycle:
                    return "cycle";
                case VehicleType.FREQUENT_TRANSIT_NETWORK:
                    return "FREQUENT_TRANSIT_NETWORK";
                case VehicleType.AUTOMATIC:
                    return "AUTOMATIC";
            }
            // Reached only by a value with no case above, such as an integer cast to VehicleType
            // that matches no listed member.
            return null;
        }

        /// <summary>
        /// Exact, case-sensitive match; anything else, including null, returns null rather than
        /// VehicleType.None.
        /// </summary>
        internal static VehicleType? ParseVehicleType(this string value)
        {
            switch (value)
            {
                case "None":
                    return VehicleType.None;
                case "Bus":
                    return VehicleType.Bus;
                case "Ferry":
                    return VehicleType.Ferry;
                case "Train":
                    return VehicleType.Train;
                case "Walk":
                    return VehicleType.Walk;
                case "Tram":
                    return VehicleType.Tram;
                case "AllModes":
                    return VehicleType.AllModes;
                case "WestCoastExpress":
                    return VehicleType.WestCoastExpress;
                case "cycle":
                    return VehicleType.cycle;
                case "FREQUENT_TRANSIT_NETWORK":
                    return VehicleType.FREQUENT_TRANSIT_NETWORK;
                case "AUTOMATIC":
                    return VehicleType.AUTOMATIC;
            }
            // For example, "cycle" returns VehicleType.cycle, but "Cycle" falls through to here.
            return null;
        }
    }
}
