/*
 * Button that flips its own IsToggled on each click and repaints itself from one of two colour
 * pairs. All five bindable properties share one change handler, which reads the current state and
 * applies the matching background and text colour.
 */
using Xamarin.Forms;

namespace DRALETO.Mobile.Controls
{
    /// <summary>
    /// A button that switches IsToggled on each click and shows the On or Off colours to match.
    /// </summary>
    public class ToggleButton : Button
    {
        /// <summary>
        /// Two-way by default, so a flip made by a click is written back to a bound source.
        /// </summary>
        public static readonly BindableProperty IsToggledProperty =
            BindableProperty.Create(nameof(IsToggled), typeof(bool), typeof(ToggleButton), false, BindingMode.TwoWay, propertyChanged: ColorsChanged);

        /// <summary>
        /// With the Color.Default defaults, both states draw the platform's default colours until a
        /// colour is set.
        /// </summary>
        public static readonly BindableProperty OnBackgroundColorProperty =
            BindableProperty.Create(nameof(OnBackgroundColor), typeof(Color), typeof(ToggleButton), Color.Default, propertyChanged: ColorsChanged);

        public static readonly BindableProperty OffBackgroundColorProperty =
            BindableProperty.Create(nameof(OffBackgroundColor), typeof(Color), typeof(ToggleButton), Color.Default, propertyChanged: ColorsChanged);

        public static readonly BindableProperty OnTextColorProperty =
            BindableProperty.Create(nameof(OnTextColor), typeof(Color), typeof(ToggleButton), Color.Default, propertyChanged: ColorsChanged);

        public static readonly BindableProperty OffTextColorProperty =
            BindableProperty.Create(nameof(OffTextColor), typeof(Color), typeof(ToggleButton), Color.Default, propertyChanged: ColorsChanged);

        /// <summary>
        /// Each click turns IsToggled over, and that change repaints the button through
        /// ColorsChanged.
        /// </summary>
        public ToggleButton()
        {
            // Clicked is raised only while the button is enabled.
            Clicked += (s, e) => IsToggled = !IsToggled;
        }

        public bool IsToggled
        {
            get => (bool)GetValue(IsToggledProperty);
            set => SetValue(IsToggledProperty, value);
        }

        public Color OnBackgroundColor
        {
            get => (Color)GetValue(OnBackgroundColorProperty);
            set => SetValue(OnBackgroundColorProperty, value);
        }

        public Color OffBackgroundColor
        {
            get => (Color)GetValue(OffBackgroundColorProperty);
            set => SetValue(OffBackgroundColorProperty, value);
        }

        public Color OnTextColor
        {
            get => (Color)GetValue(OnTextColorProperty);
            set => SetValue(OnTextColorProperty, value);
        }

        public Color OffTextColor
        {
            get => (Color)GetValue(OffTextColorProperty);
            set => SetValue(OffTextColorProperty, value);
        }

        /// <summary>
        /// Ignores which property changed and the values passed in, and recomputes both colours
        /// from the current state; with IsToggled true and OnBackgroundColor red, for example, the
        /// background becomes red whichever property triggered the call. It runs only when some
        /// value actually changes, so the button keeps its own colours until then.
        /// </summary>
        private static void ColorsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var button = (ToggleButton)bindable;
            button.BackgroundColor = button.IsToggled ? button.OnBackgroundColor : button.OffBackgroundColor;
            button.TextColor = button.IsToggled ? button.OnTextColor : button.OffTextColor;
        }
    }
}
