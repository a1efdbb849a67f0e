using System;
using System.Globalization;
using WelvoTec.CALDAREL.API.Client.Models;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Converters
{
    /// <summary>
    /// The icon of a vehicle type: its map pin for the Pin category, its transport mode icon
    /// otherwise. No vehicle type gives no image. In XAML the parameter names the category.
    /// </summary>
    public class VehicleTypeImageConverter : IValueConverter
    {
        public static ImageSource Convert(VehicleType? vehicleType, bool isDarkMode, VehicleTypeImageCategory category = VehicleTypeImageCategory.Default)
        {
            if (!vehicleType.HasValue)
            {
                return null;
            }

            return category == VehicleTypeImageCategory.Pin
                ? StopTypeMapPinImageConverter.Convert(vehicleType.Value.ToStopType(), true, false, isDarkMode)
                : vehicleType.Value.ToFileImageSource(null, false, isDarkMode);
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => Convert(value as VehicleType?, Application.Current?.RequestedTheme == OSAppTheme.Dark,
                       Enum.TryParse(parameter?.ToString(), out VehicleTypeImageCategory category) ? category : VehicleTypeImageCategory.Default);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
