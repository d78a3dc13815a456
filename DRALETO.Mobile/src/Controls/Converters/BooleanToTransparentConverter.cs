/*
 * Only a boxed true gives Transparent; false, null and any non-bool value give White. ConvertBack
 * throws, so this converter suits one-way bindings only.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DRALETO.Mobile.Controls.Converters
{
    /// <summary>
    /// True gives Transparent, false White.
    /// </summary>
    public class BooleanToTransparentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool b && b ? Color.Transparent : Color.White;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
