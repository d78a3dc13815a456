using Xamarin.Forms;

namespace DRALETO.Mobile.Controls
{
    /// <summary>
    /// A monochrome image resource drawn in the Foreground colour by the platform renderer.
    /// </summary>
    public class IconView : View
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(string), typeof(IconView), string.Empty);

        public static readonly BindableProperty ForegroundProperty =
            BindableProperty.Create(nameof(Foreground), typeof(Color), typeof(IconView), Color.Black);

        /// <summary>
        /// File name of the image resource, e.g. "close.png".
        /// </summary>
        public string Source
        {
            get => (string)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public Color Foreground
        {
            get => (Color)GetValue(ForegroundProperty);
            set => SetValue(ForegroundProperty, value);
        }
    }
}
