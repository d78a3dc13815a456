// Stand-in for XFShimmerLayout: a loading skeleton that shows its packed view under a moving gleam.
using Xamarin.Forms;

namespace XFShimmerLayout.Controls
{
    /// <summary>
    /// Shows PackedView; where nothing draws, the gleam is not animated.
    /// </summary>
    public class ShimmerLayout : ContentView
    {
        /// <summary>
        /// Takes the screen density the gleam is drawn at; nothing to set up where nothing draws.
        /// </summary>
        public static void Init(double deviceDensity)
        {
        }

        public View PackedView
        {
            get => Content;
            set => Content = value;
        }
    }
}
