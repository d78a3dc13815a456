/*
 * A boxed true gives AppColors.PrimaryRed, while false, null or a non-bool value gives
 * Color.White. ConvertBack throws, so this converter suits one-way bindings only.
 */
using DRALETO.Mobile.Application;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DRALETO.Mobile.Controls.Converters
{
    /// <summary>
    /// A selected item shows PrimaryRed, an unselected one White.
    /// </summary>
    public class IsSelectedColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool isSelected && isSelected ? AppColors.PrimaryRed : Color.White;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
