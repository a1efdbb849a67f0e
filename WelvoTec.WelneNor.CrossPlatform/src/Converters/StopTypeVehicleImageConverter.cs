using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform.Converters
{
    /// <summary>
    /// The file name (without extension) of the vehicle icon for a stop type, e.g. "mode_ferry_dark".
    /// </summary>
    public static class StopTypeVehicleImageConverter
    {
        public static string Convert(StopType? stopType, bool isDarkMode)
            => stopType == StopType.Train ? $"mode_train_default_{(isDarkMode ? "dark" : "light")}" : $"mode_{ModeName(stopType)}_{(isDarkMode ? "dark" : "light")}";

        /// <summary>
        /// The transport mode part of resource names; bus for an unknown stop type.
        /// </summary>
        internal static string ModeName(StopType? stopType) => stopType switch
        {
            StopType.Train => "train",
            StopType.Ferry => "ferry",
            StopType.Tram => "tram",
            _ => "bus"
        };
    }
}
