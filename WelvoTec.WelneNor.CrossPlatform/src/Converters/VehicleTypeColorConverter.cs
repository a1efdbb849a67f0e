using WelvoTec.CALDAREL.API.Client.Models;
using WelvoTec.WelneNor.CrossPlatform.Themes;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Converters
{
    /// <summary>
    /// The theme's transport mode colour for a vehicle type; walking and any other type get the
    /// walk colour.
    /// </summary>
    public static class VehicleTypeColorConverter
    {
        public static Color Convert(VehicleType vehicleType, bool isDarkMode)
        {
            var mode = vehicleType switch
            {
                VehicleType.Bus => "bus",
                VehicleType.Train => "train",
                VehicleType.Ferry => "ferry",
                VehicleType.Tram => "tram",
                _ => "walk"
            };
            return (Color)Colors.Instance[$"transport-mode-{mode}-{(isDarkMode ? "dark" : "light")}"];
        }
    }
}
