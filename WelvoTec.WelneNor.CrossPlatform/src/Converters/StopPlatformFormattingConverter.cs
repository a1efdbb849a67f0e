/*
 * Formats a platform code for a timetable row by putting the localised platform title in front of
 * it.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;

namespace WelvoTec.WelneNor.CrossPlatform.Converters
{
    /// <summary>
    /// "Platform 2" for platform "2"; no platform gives an empty text.
    /// </summary>
    public class StopPlatformFormattingConverter : IValueConverter
    {
        /// <summary>
        /// A non-string value, null or "" gives an empty text; a string of spaces still passes and
        /// gets the title.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is string platform && platform.Length > 0 ? $"{Strings.TimetablePage_Platform_Title} {platform}" : string.Empty;

        /// <summary>
        /// One-way only: converting back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
