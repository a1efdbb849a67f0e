using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform.Converters
{
    /// <summary>
    /// The vehicle type that serves a stop type.
    /// </summary>
    public static class StopTypeVehicleTypeConverter
    {
        public static VehicleType Convert(StopType stopType) => stopType switch
        {
            StopType.Train => VehicleType.Train,
            StopType.Ferry => VehicleType.Ferry,
            StopType.Tram => VehicleType.Tram,
            _ => VehicleType.Bus
        };
    }
}
