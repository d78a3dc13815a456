/*
 * A null or non-enumerable value gives false. Otherwise Any stops at the first item, and a string
 * counts as a sequence of characters. ConvertBack throws, so this converter suits one-way bindings
 * only.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace DRALETO.Mobile.Controls.Converters
{
    /// <summary>
    /// True when the sequence has at least one item.
    /// </summary>
    public class EnumerableAnyToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is IEnumerable items && items.Cast<object>().Any();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
