/*
 * Draws a row of MaxValue tappable images, each IconSize wide and high, and repaints them from
 * SelectedValue. BuildIcons recreates the images whenever MaxValue or IconSize changes and then
 * calls ShowValue. Only ShowValue runs when SelectedValue changes. The field has no coloured
 * border, and a grid under the icons shows FirstLabel at the start and LastLabel at the end.
 */
using Xamarin.Forms;

namespace DRALETO.Mobile.Controls
{
    /// <summary>
    /// A labelled, validated row of MaxValue kick icons; tapping the n-th sets SelectedValue to n.
    /// A fractional value shows a part-filled icon. Disabled, it only shows the value.
    /// </summary>
    public class LabeledRatingSelector : LabeledControl
    {
        /// <summary>
        /// Shows or hides the caption row that SetInput created. The default of true never raises
        /// this handler, so the caption shows unless ShowLabel is set to false.
        /// </summary>
        public static readonly BindableProperty ShowLabelProperty =
            BindableProperty.Create(nameof(ShowLabel), typeof(bool), typeof(LabeledRatingSelector), true,
                propertyChanged: (b, o, n) => ((LabeledRatingSelector)b).Header.IsVisible = (bool)n);

        public static readonly BindableProperty FirstLabelProperty =
            BindableProperty.Create(nameof(FirstLabel), typeof(string), typeof(LabeledRatingSelector), string.Empty);

        public static readonly BindableProperty LastLabelProperty =
            BindableProperty.Create(nameof(LastLabel), typeof(string), typeof(LabeledRatingSelector), string.Empty);

        public static readonly BindableProperty MaxValueProperty =
            BindableProperty.Create(nameof(MaxValue), typeof(int), typeof(LabeledRatingSelector), 5,
                propertyChanged: (b, o, n) => ((LabeledRatingSelector)b).BuildIcons());

        public static readonly BindableProperty SelectedValueProperty =
            BindableProperty.Create(nameof(SelectedValue), typeof(double), typeof(LabeledRatingSelector), 0d, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((LabeledRatingSelector)b).ShowValue());

        public static readonly BindableProperty IconSizeProperty =
            BindableProperty.Create(nameof(IconSize), typeof(double), typeof(LabeledRatingSelector), 30d,
                propertyChanged: (b, o, n) => ((LabeledRatingSelector)b).BuildIcons());

        private readonly StackLayout _icons = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.Center, Spacing = 5 };

        public LabeledRatingSelector()
        {
            var first = new Label();
            first.SetBinding(Xamarin.Forms.Label.TextProperty, nameof(FirstLabel));
            first.SetDynamicResource(StyleProperty, "CaptionText");
            var last = new Label { HorizontalOptions = LayoutOptions.End };
            last.SetBinding(Xamarin.Forms.Label.TextProperty, nameof(LastLabel));
            last.SetDynamicResource(StyleProperty, "CaptionText");
            // Passing false removes the border and its background so the icons sit on the page.
            // The icons and the label grid share one stack inside the field.
            SetInput(new StackLayout { Children = { _icons, new Grid { Children = { first, last } } } }, false);
            // Needed because the defaults, MaxValue 5 and IconSize 30, never raise their change
            // handlers.
            BuildIcons();
        }

        public bool ShowLabel
        {
            get => (bool)GetValue(ShowLabelProperty);
            set => SetValue(ShowLabelProperty, value);
        }

        public string FirstLabel
        {
            get => (string)GetValue(FirstLabelProperty);
            set => SetValue(FirstLabelProperty, value);
        }

        public string LastLabel
        {
            get => (string)GetValue(LastLabelProperty);
            set => SetValue(LastLabelProperty, value);
        }

        public int MaxValue
        {
            get => (int)GetValue(MaxValueProperty);
            set => SetValue(MaxValueProperty, value);
        }

        public double SelectedValue
        {
            get => (double)GetValue(SelectedValueProperty);
            set => SetValue(SelectedValueProperty, value);
        }

        public double IconSize
        {
            get => (double)GetValue(IconSizeProperty);
            set => SetValue(IconSizeProperty, value);
        }

        private void BuildIcons()
        {
            _icons.Children.Clear();
            // A MaxValue of 0 or less leaves the row empty, so no value can be tapped.
            for (var value = 1; value <= MaxValue; value++)
            {
                var icon = new Image { WidthRequest = IconSize, HeightRequest = IconSize, Aspect = Aspect.AspectFit };
                var tap = new TapGestureRecognizer();
                // Copied on each pass because the for-loop variable is shared by all handlers;
                // without the copy every icon would set MaxValue + 1. With the copy, the first
                // icon sets 1 and the fifth sets 5.
                var selected = value;
                tap.Tapped += (s, e) =>
                {
                    // While disabled, the icons ignore taps but still show SelectedValue.
                    if (IsEnabled)
                    {
                        SelectedValue = selected;
                    }
                };
                icon.GestureRecognizers.Add(tap);
                _icons.Children.Add(icon);
            }
            ShowValue();
        }

        private void ShowValue()
        {
            // Icon i, counted from 0, is full once the value reaches i + 1, part-filled when the
            // value lies strictly between i and i + 1, and outlined otherwise. For example, 2.5
            // across five icons gives full, full, part, outlined, outlined.
            for (var i = 0; i < _icons.Children.Count; i++)
            {
                ((Image)_icons.Children[i]).Source = SelectedValue >= i + 1 ? "kicks_filled.png" : SelectedValue > i ? "kicks_partial_.png" : "kicks_outlined.png";
            }
        }
    }
}
