/*
 * The value's text goes into the file name, so 3 loads kick_3.png and null gives kick_.png.
 * ConvertBack throws, so this converter suits one-way bindings only.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DRALETO.Mobile.Controls.Converters
{
    /// <summary>
    /// The kick number n gives the image kick_n.png.
    /// </summary>
    public class KickIndexToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ImageSource.FromFile($"kick_{value}.png");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
