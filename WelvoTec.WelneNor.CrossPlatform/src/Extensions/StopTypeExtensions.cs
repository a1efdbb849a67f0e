/*
 * Maps each stop type to the matching vehicle type.
 */
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform.Extensions
{
    public static class StopTypeExtensions
    {
        /// <summary>
        /// Any stop type not listed here falls back to AllModes.
        /// </summary>
        public static VehicleType ToVehicleType(this StopType type) => type switch
        {
            StopType.Bus => VehicleType.Bus,
            StopType.WestCoastExpress => VehicleType.WestCoastExpress,
            StopType.SeaBus => VehicleType.Seabus,
            StopType.SkyTrain => VehicleType.SkyTrain,
            _ => VehicleType.AllModes
        };
    }
}
