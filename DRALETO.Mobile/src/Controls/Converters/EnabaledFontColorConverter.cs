/*
 * A boxed true gives AppColors.FontDefault. False, null and any non-bool input fall through to
 * AppColors.FontDisabled. ConvertBack throws, so this converter suits one-way bindings only.
 */
using DRALETO.Mobile.Application;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DRALETO.Mobile.Controls.Converters
{
    /// <summary>
    /// The font colour of an enabled (FontDefault) or disabled (FontDisabled) control.
    /// </summary>
    public class EnabaledFontColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool isEnabled && isEnabled ? AppColors.FontDefault : AppColors.FontDisabled;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
