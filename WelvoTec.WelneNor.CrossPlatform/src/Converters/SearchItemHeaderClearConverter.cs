using System;
using System.Globalization;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Converters
{
    /// <summary>
    /// Whether a search list group gets a Clear button: only a group of the SearchItemType given as
    /// parameter does.
    /// </summary>
    public class SearchItemHeaderClearConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => SearchItemHeaderLabelConverter.FirstItem(value) is SearchItemViewModel item && Equals(item.ItemType, parameter);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
