using System;
using System.Globalization;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Converters
{
    /// <summary>
    /// The name of a group's Clear button: the parameter's word, then the group's label, e.g.
    /// "Clear Recent searches".
    /// </summary>
    public class SearchItemHeaderClearAccessibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => $"{parameter} {SearchItemHeaderLabelConverter.GetLabel(value, false)}";

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
