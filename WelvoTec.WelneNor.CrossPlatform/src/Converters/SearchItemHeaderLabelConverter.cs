using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Converters
{
    /// <summary>
    /// The header of a list group: the label of the kind of its first item, a search item or a
    /// favourite, upper case when the parameter is "true".
    /// </summary>
    public class SearchItemHeaderLabelConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => GetLabel(value, bool.TryParse(parameter?.ToString(), out var isUpper) && isUpper);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();

        /// <summary>
        /// The first item of a group, or the value itself when it is not a group.
        /// </summary>
        internal static object FirstItem(object value) => value is IEnumerable group ? group.Cast<object>().FirstOrDefault() : value;

        internal static string GetLabel(object value, bool isUpper) => FirstItem(value) switch
        {
            SearchItemViewModel item => item.ItemType.ToLabel(isUpper),
            FavouriteItemViewModel item => item.FavouriteType.ToLabel(isUpper),
            _ => string.Empty
        };
    }
}
