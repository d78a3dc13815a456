/*
 * Returns true only for null; any object, even an empty string or false, gives false. ConvertBack
 * throws, so this converter suits one-way bindings only.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DRALETO.Mobile.Controls.Converters
{
    /// <summary>
    /// True when the value is null.
    /// </summary>
    public class InverseNullToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
