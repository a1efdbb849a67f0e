/*
 * Negates a boolean in both binding directions. Null or any value that is not a bool counts as
 * false and so yields true.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Converters
{
    public class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Convert(value, targetType, parameter, culture);
    }
}
