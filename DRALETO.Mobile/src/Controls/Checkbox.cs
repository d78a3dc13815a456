/*
 * Draws a 24-unit framed box beside a bold label and a caption-styled description, both bound to
 * this control through the grid's BindingContext. A tap flips IsChecked only while the control is
 * enabled. Every change of IsChecked, whether from a tap, code or a two-way binding, runs
 * CheckedChanged, which shows the tick, recolours the box and raises Toggled.
 */
using System;
using Xamarin.Forms;

namespace DRALETO.Mobile.Controls
{
    /// <summary>
    /// A box with a bold label and a description; tapping it toggles IsChecked and raises Toggled.
    /// </summary>
    public class Checkbox : ContentView
    {
        public static readonly BindableProperty LabelProperty =
            BindableProperty.Create(nameof(Label), typeof(string), typeof(Checkbox), string.Empty);

        public static readonly BindableProperty DescriptionProperty =
            BindableProperty.Create(nameof(Description), typeof(string), typeof(Checkbox), string.Empty);

        /// <summary>
        /// IsChecked binds TwoWay by default, so a tap's change flows back to the bound source.
        /// propertyChanged fires only when the value differs, so setting the same value raises no
        /// Toggled.
        /// </summary>
        public static readonly BindableProperty IsCheckedProperty =
            BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(Checkbox), false, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((Checkbox)b).CheckedChanged());

        private readonly Frame _box = new Frame { WidthRequest = 24, HeightRequest = 24, CornerRadius = 4, Padding = 0, HasShadow = false, BackgroundColor = Color.White, VerticalOptions = LayoutOptions.Start };
        private readonly Label _check = new Label { Text = "✓", TextColor = Color.White, IsVisible = false, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };

        /// <summary>
        /// Toggled is raised after the tick and box colour have been updated, with this control as
        /// the sender.
        /// </summary>
        public event EventHandler<CheckboxToggledEventArgs> Toggled;

        public Checkbox()
        {
            _box.Content = _check;
            _box.SetDynamicResource(Frame.BorderColorProperty, "PrimaryRed");
            var label = new Label { FontAttributes = FontAttributes.Bold };
            // nameof(Label) names this control's string property. The Xamarin.Forms qualifier is
            // needed because that property hides the Label type inside this class.
            label.SetBinding(Xamarin.Forms.Label.TextProperty, nameof(Label));
            var description = new Label();
            description.SetBinding(Xamarin.Forms.Label.TextProperty, nameof(Description));
            description.SetDynamicResource(StyleProperty, "CaptionText");
            var grid = new Grid { ColumnSpacing = 10, BindingContext = this, ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Auto }, new ColumnDefinition() } };
            grid.Children.Add(_box, 0, 0);
            grid.Children.Add(new StackLayout { Children = { label, description } }, 1, 0);
            Content = grid;
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) =>
            {
                // A disabled checkbox ignores taps, but IsChecked can still change through code or
                // a binding.
                if (IsEnabled)
                {
                    IsChecked = !IsChecked;
                }
            };
            GestureRecognizers.Add(tap);
        }

        public string Label
        {
            get => (string)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        public string Description
        {
            get => (string)GetValue(DescriptionProperty);
            set => SetValue(DescriptionProperty, value);
        }

        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        public CheckboxState State => IsChecked ? CheckboxState.Checked : CheckboxState.Unchecked;

        private void CheckedChanged()
        {
            _check.IsVisible = IsChecked;
            if (IsChecked)
            {
                // The checked box takes the PrimaryRed resource by key. The unchecked branch
                // returns it to the plain White it started with.
                _box.SetDynamicResource(BackgroundColorProperty, "PrimaryRed");
            }
            else
            {
                _box.BackgroundColor = Color.White;
            }
            Toggled?.Invoke(this, new CheckboxToggledEventArgs());
        }
    }
}
