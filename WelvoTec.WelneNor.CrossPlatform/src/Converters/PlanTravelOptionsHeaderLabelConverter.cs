using System;
using System.Globalization;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Converters
{
    /// <summary>
    /// The header of a travel options group: the label of its first option's type, upper case when
    /// the parameter is "true".
    /// </summary>
    public class PlanTravelOptionsHeaderLabelConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var label = SearchItemHeaderLabelConverter.FirstItem(value) is PlanTravelOptionItemViewModel item ? item.TravelOptionType.ToLabel() : string.Empty;
            return bool.TryParse(parameter?.ToString(), out var isUpper) && isUpper ? label.ToUpperInvariant() : label;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
