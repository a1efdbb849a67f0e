/*
 * Converts a TravelMode into the matching VehicleType with one switch-expression extension method,
 * so callers can write mode.ToVehicleType() wherever the API client's vehicle type is needed.
 */
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform.Extensions
{
    /// <summary>
    /// Holds no state, so each call is a pure lookup. For example, TravelMode.SeaBus yields
    /// VehicleType.Seabus.
    /// </summary>
    public static class TravelModeExtensions
    {
        /// <summary>
        /// Unknown maps to Unknown explicitly; other unlisted modes fall back to AllModes.
        /// </summary>
        public static VehicleType ToVehicleType(this TravelMode travelMode) => travelMode switch
        {
            TravelMode.Bus => VehicleType.Bus,
            TravelMode.SeaBus => VehicleType.Seabus,
            TravelMode.SkyTrain => VehicleType.SkyTrain,
            TravelMode.WestCoastExpress => VehicleType.WestCoastExpress,
            TravelMode.Walk => VehicleType.Walk,
            TravelMode.Unknown => VehicleType.Unknown,
            _ => VehicleType.AllModes
        };
    }
}
