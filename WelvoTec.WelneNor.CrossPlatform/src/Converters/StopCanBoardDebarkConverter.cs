using System;
using System.Globalization;
using Xamarin.Forms;
using WelvoTec.CALDAREL.API.Client.Models;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;

namespace WelvoTec.WelneNor.CrossPlatform.Converters
{
    /// <summary>
    /// The note for a stop where passengers can only get off; every other stop gets no text.
    /// </summary>
    public class StopCanBoardDebarkConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is DepartureBoardingKind kind && kind == DepartureBoardingKind.CanDebarkOnly ? Strings.TimetablePage_CanOnlyDebark_Title : string.Empty;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
