using System;
using System.Globalization;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Converters
{
    /// <summary>
    /// What a screen reader says for a favourites group header: its label, then that it is a group
    /// header.
    /// </summary>
    public class FavouriteHeaderAccessibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => $"{SearchItemHeaderLabelConverter.GetLabel(value, false)}, {Strings.Favourite_Accessibility_GroupHeader_Description}";

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
