using System;
using System.Globalization;
using WelvoTec.CALDAREL.API.Client.Models;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Converters
{
    /// <summary>
    /// The map pin of a stop: a selected stop shows its stop type icon (e.g. "stop_ferry_light"),
    /// an unselected favourite the small favourite icon, and any other stop the plain stop pin.
    /// </summary>
    public class StopTypeMapPinImageConverter : IValueConverter
    {
        public static ImageSource Convert(StopType? stopType, bool isSelected, bool isFavourite, bool isDarkMode)
        {
            var suffix = isDarkMode ? "dark" : "light";
            return isSelected ? $"stop_{StopTypeVehicleImageConverter.ModeName(stopType)}_{suffix}"
                 : isFavourite ? $"ico_favourite_small_{suffix}"
                 : $"pin_stop_{suffix}";
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => Convert(value as StopType?, false, false, Application.Current?.RequestedTheme == OSAppTheme.Dark);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
