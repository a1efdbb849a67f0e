/*
 * Turns a fare into a description for screen readers. Any value that is not a FareDetail becomes
 * an empty string.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform.Converters
{
    /// <summary>
    /// Reads a fare as its name and price, e.g. "Adult, $3.50".
    /// </summary>
    public class FareDetailAccessibleDescriptionConverter : IValueConverter
    {
        /// <summary>
        /// String interpolation formats the price as currency with two decimals in the current
        /// culture, not in the culture argument.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is FareDetail fare ? $"{fare.Name}, {fare.Price:C2}" : string.Empty;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
