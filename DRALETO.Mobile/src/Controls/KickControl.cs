/*
 * Counts kicks up to ten. Each tap raises CountIndex by one, and every change to CountIndex, from
 * a tap or from the two-way binding, swaps the image to kick_{n}.png.
 */
using Xamarin.Forms;

namespace DRALETO.Mobile.Controls
{
    /// <summary>
    /// The big kick button: shows kick_{CountIndex}.png and adds one to CountIndex per tap, up to ten.
    /// </summary>
    public class KickControl : ContentView
    {
        public static readonly BindableProperty CountIndexProperty =
            BindableProperty.Create(nameof(CountIndex), typeof(int), typeof(KickControl), 0, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((KickControl)b)._image.Source = $"kick_{n}.png");

        /// <summary>
        /// Starts on kick_0.png because the default CountIndex of 0 never raises the change
        /// handler.
        /// </summary>
        private readonly Image _image = new Image { Source = "kick_0.png", Aspect = Aspect.AspectFit };

        public KickControl()
        {
            Content = new ContentButton
            {
                Content = _image,
                Command = new Command(() =>
                {
                    // Taps at ten or above are ignored, so taps alone move through kick_0.png to
                    // kick_10.png. A value set through the binding is not limited here.
                    if (CountIndex < 10)
                    {
                        CountIndex++;
                    }
                })
            };
        }

        public int CountIndex
        {
            get => (int)GetValue(CountIndexProperty);
            set => SetValue(CountIndexProperty, value);
        }
    }
}
