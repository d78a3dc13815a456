using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DRALETO.Mobile.Controls.Animations
{
    /// <summary>
    /// Colour animations for visual elements.
    /// </summary>
    public static class ColorAnimations
    {
        /// <summary>
        /// Passes the colours between fromColor and toColor to callback over length milliseconds.
        /// A new ColorTo on the same element stops the one still running.
        /// </summary>
        public static Task<bool> ColorTo(this VisualElement self, Color fromColor, Color toColor, Action<Color> callback, uint length = 250, Easing easing = null)
        {
            Color Transform(double t) => Color.FromRgba(
                fromColor.R + t * (toColor.R - fromColor.R),
                fromColor.G + t * (toColor.G - fromColor.G),
                fromColor.B + t * (toColor.B - fromColor.B),
                fromColor.A + t * (toColor.A - fromColor.A));

            var finished = new TaskCompletionSource<bool>();
            self.Animate(nameof(ColorTo), Transform, callback, 16, length, easing, (_, cancelled) => finished.SetResult(cancelled));
            return finished.Task;
        }
    }
}
