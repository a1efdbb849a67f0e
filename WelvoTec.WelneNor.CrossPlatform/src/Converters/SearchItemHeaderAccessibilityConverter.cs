using System;
using System.Globalization;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Converters
{
    /// <summary>
    /// What a screen reader says for a search list group header: its label, then that it is a
    /// list header.
    /// </summary>
    public class SearchItemHeaderAccessibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => $"{SearchItemHeaderLabelConverter.GetLabel(value, false)}, {Strings.SearchItem_Accessibility_ListHeader_Description}";

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
