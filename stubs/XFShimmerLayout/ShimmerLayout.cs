// Stand-in for XFShimmerLayout: a loading skeleton that shows its packed view under a moving gleam.
using Xamarin.Forms;

namespace XFShimmerLayout.Controls
{
    /// <summary>
    /// Shows PackedView; the gleam is set by the bindable properties a style gives and, where
    /// nothing draws, is not animated.
    /// </summary>
    public class ShimmerLayout : ContentView
    {
        public static readonly BindableProperty IsLoadingProperty = BindableProperty.Create(nameof(IsLoading), typeof(bool), typeof(ShimmerLayout));

        public static readonly BindableProperty DurationProperty = BindableProperty.Create(nameof(Duration), typeof(uint), typeof(ShimmerLayout));

        public static readonly BindableProperty AngleProperty = BindableProperty.Create(nameof(Angle), typeof(double), typeof(ShimmerLayout));

        public static readonly BindableProperty GradientSizeProperty = BindableProperty.Create(nameof(GradientSize), typeof(double), typeof(ShimmerLayout));

        public static readonly BindableProperty BackgroundGradientColorProperty = BindableProperty.Create(nameof(BackgroundGradientColor), typeof(Color), typeof(ShimmerLayout));

        public static readonly BindableProperty ForegroundGradientColorProperty = BindableProperty.Create(nameof(ForegroundGradientColor), typeof(Color), typeof(ShimmerLayout));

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

        public bool IsLoading
        {
            get => (bool)GetValue(IsLoadingProperty);
            set => SetValue(IsLoadingProperty, value);
        }

        public uint Duration
        {
            get => (uint)GetValue(DurationProperty);
            set => SetValue(DurationProperty, value);
        }

        public double Angle
        {
            get => (double)GetValue(AngleProperty);
            set => SetValue(AngleProperty, value);
        }

        public double GradientSize
        {
            get => (double)GetValue(GradientSizeProperty);
            set => SetValue(GradientSizeProperty, value);
        }

        public Color BackgroundGradientColor
        {
            get => (Color)GetValue(BackgroundGradientColorProperty);
            set => SetValue(BackgroundGradientColorProperty, value);
        }

        public Color ForegroundGradientColor
        {
            get => (Color)GetValue(ForegroundGradientColorProperty);
            set => SetValue(ForegroundGradientColorProperty, value);
        }
    }
}
