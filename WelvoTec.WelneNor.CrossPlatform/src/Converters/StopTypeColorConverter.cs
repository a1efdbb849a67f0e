using WelvoTec.CALDAREL.API.Client.Models;
using WelvoTec.WelneNor.CrossPlatform.Themes;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Converters
{
    /// <summary>
    /// The theme's transport mode colour for a stop type.
    /// </summary>
    public static class StopTypeColorConverter
    {
        public static Color Convert(StopType? stopType, bool isDarkMode)
            => (Color)Colors.Instance[$"transport-mode-{StopTypeVehicleImageConverter.ModeName(stopType)}-{(isDarkMode ? "dark" : "light")}"];
    }
}
