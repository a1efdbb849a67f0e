/*
 * Maps a service notice severity to an image name made of a severity stem and a theme suffix,
 * which Xamarin.Forms turns into a FileImageSource by implicit conversion. The binding entry point
 * casts its value to a nullable severity, reads the app's current theme and passes both to the
 * static builder.
 */
using System;
using System.Globalization;
using WelvoTec.CALDAREL.API.Client.Models;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Converters
{
    /// <summary>
    /// The alert icon of a service notice severity, e.g. "alert_minor_dark"; no severity gives no
    /// image. Convert without a theme follows the app's current theme.
    /// </summary>
    public class SeverityToImageConverter : IValueConverter
    {
        public static FileImageSource GetServiceDisruptionIcon(ServiceNoticeSeverity? severity, bool isDarkMode)
        {
            if (!severity.HasValue)
            {
                return null;
            }

            // Every severity other than Major, Minor and Informative falls to the maintenance
            // icon.
            var name = severity.Value switch
            {
                ServiceNoticeSeverity.Major => "alert_major",
                ServiceNoticeSeverity.Minor => "alert_minor",
                ServiceNoticeSeverity.Informative => "alert_info",
                _ => "alert_maintenance"
            };
            // The string converts implicitly to FileImageSource; Major in light mode gives
            // "alert_major_light".
            return $"{name}_{(isDarkMode ? "dark" : "light")}";
        }

        /// <summary>
        /// With no current Application the theme is not Dark, so the light icon is chosen.
        /// </summary>
        public static ImageSource Convert(ServiceNoticeSeverity? severity)
            => GetServiceDisruptionIcon(severity, Application.Current?.RequestedTheme == OSAppTheme.Dark);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => Convert(value as ServiceNoticeSeverity?);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
