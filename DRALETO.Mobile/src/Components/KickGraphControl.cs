/*
 * Renders a bar chart into a single-row Grid. Each time Kicks or ShowIndividualItems changes, Draw
 * clears the grid and rebuilds it with one column per entry. Subclasses supply each bar's value
 * and caption through ValueOf and CaptionOf, and may override MaxValue, the value drawn at full
 * bar height. KickTimeGraphControl plots each session's total time in seconds, scaled to the
 * longest session, and KickStrengthGraphControl plots Strength against a fixed maximum of 5.
 */
using System.Collections.Generic;
using System.Linq;
using DRALETO.DTOs.DatabaseDtos;
using Xamarin.Forms;

namespace DRALETO.Mobile.Components
{
    /// <summary>
    /// A bar chart with one bar per entry of Kicks, scaled to the largest value; with
    /// ShowIndividualItems each bar carries its value.
    /// </summary>
    public abstract class KickGraphControl : ContentView
    {
        /// <summary>
        /// The chart is redrawn only when a new list is assigned; adding items to the same list
        /// instance does not raise propertyChanged, so it does not redraw.
        /// </summary>
        public static readonly BindableProperty KicksProperty =
            BindableProperty.Create(nameof(Kicks), typeof(IList<BabyKicksDto>), typeof(KickGraphControl),
                propertyChanged: (b, o, n) => ((KickGraphControl)b).Draw());

        public static readonly BindableProperty ShowIndividualItemsProperty =
            BindableProperty.Create(nameof(ShowIndividualItems), typeof(bool), typeof(KickGraphControl), true,
                propertyChanged: (b, o, n) => ((KickGraphControl)b).Draw());

        private const double BarHeight = 120;
        /// <summary>
        /// The extra 20 above BarHeight leaves room over the tallest bar for its caption label.
        /// </summary>
        private readonly Grid _bars = new Grid { HeightRequest = BarHeight + 20, ColumnSpacing = 5 };

        protected KickGraphControl()
        {
            Content = _bars;
        }

        public IList<BabyKicksDto> Kicks
        {
            get => (IList<BabyKicksDto>)GetValue(KicksProperty);
            set => SetValue(KicksProperty, value);
        }

        public bool ShowIndividualItems
        {
            get => (bool)GetValue(ShowIndividualItemsProperty);
            set => SetValue(ShowIndividualItemsProperty, value);
        }

        protected abstract double ValueOf(BabyKicksDto kicks);

        protected abstract string CaptionOf(BabyKicksDto kicks);

        /// <summary>
        /// The value drawn at full height.
        /// </summary>
        protected virtual double MaxValue(IList<BabyKicksDto> kicks) => kicks.Max(ValueOf);

        private void Draw()
        {
            _bars.Children.Clear();
            _bars.ColumnDefinitions.Clear();
            if (Kicks == null || Kicks.Count == 0)
            {
                return;
            }

            // This point is reached only with a non-empty list, so the default MaxValue always has
            // at least one item to take Max over.
            var max = MaxValue(Kicks);
            for (var i = 0; i < Kicks.Count; i++)
            {
                _bars.ColumnDefinitions.Add(new ColumnDefinition());
                // Bar height is proportional to the value. For example, with max 300 seconds, a
                // 150-second session gives 120 * 150 / 300 = 60. When max is zero or negative
                // every bar is zero high, which avoids dividing by zero.
                var height = max > 0 ? BarHeight * ValueOf(Kicks[i]) / max : 0;
                var bar = new BoxView { HeightRequest = height, VerticalOptions = LayoutOptions.End, CornerRadius = 3 };
                bar.SetDynamicResource(BoxView.ColorProperty, "PrimaryRed");
                _bars.Children.Add(bar, i, 0);
                if (ShowIndividualItems)
                {
                    // The caption shares the bar's cell and is bottom-aligned, and its bottom
                    // margin equals the bar height, so it sits just above the top of its bar.
                    _bars.Children.Add(new Label { Text = CaptionOf(Kicks[i]), FontSize = 10, HorizontalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.End, Margin = new Thickness(0, 0, 0, height) }, i, 0);
                }
            }
        }
    }

    /// <summary>
    /// Time each session took from the first to the last kick.
    /// </summary>
    public class KickTimeGraphControl : KickGraphControl
    {
        protected override double ValueOf(BabyKicksDto kicks) => kicks.TotalTime().TotalSeconds;

        /// <summary>
        /// Minutes are the truncated total minutes and seconds are the Seconds component padded to
        /// two digits, so 125 seconds shows as "2:05".
        /// </summary>
        protected override string CaptionOf(BabyKicksDto kicks) => $"{(int)kicks.TotalTime().TotalMinutes}:{kicks.TotalTime().Seconds:00}";
    }

    /// <summary>
    /// Movement strength of each session on its 1 to 5 scale.
    /// </summary>
    public class KickStrengthGraphControl : KickGraphControl
    {
        protected override double ValueOf(BabyKicksDto kicks) => kicks.Strength;

        protected override string CaptionOf(BabyKicksDto kicks) => kicks.Strength.ToString();

        /// <summary>
        /// Fixing the maximum at 5 keeps bar heights comparable between lists; a strength of 3
        /// draws 120 * 3 / 5 = 72 high.
        /// </summary>
        protected override double MaxValue(IList<BabyKicksDto> kicks) => 5;
    }
}
