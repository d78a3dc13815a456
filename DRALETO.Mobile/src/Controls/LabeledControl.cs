using DRALETO.Mobile.Controls.Animations;
using Xamarin.Forms;

namespace DRALETO.Mobile.Controls
{
    /// <summary>
    /// Base of the labelled form fields: caption with a star when required, the input in a teal
    /// border that turns red while invalid, and the error message that slides in below it.
    /// </summary>
    public abstract class LabeledControl : ContentView
    {
        public static readonly BindableProperty LabelProperty =
            BindableProperty.Create(nameof(Label), typeof(string), typeof(LabeledControl), string.Empty);

        public static readonly BindableProperty RequiredProperty =
            BindableProperty.Create(nameof(Required), typeof(bool), typeof(LabeledControl), false);

        /// <summary>
        /// The default true keeps the border teal and the error hidden on first display.
        /// </summary>
        public static readonly BindableProperty IsValidProperty =
            BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(LabeledControl), true,
                propertyChanged: (b, o, n) => ((LabeledControl)b).ShowValidity((bool)n));

        public static readonly BindableProperty ErrorMessageProperty =
            BindableProperty.Create(nameof(ErrorMessage), typeof(string), typeof(LabeledControl), string.Empty);

        private static readonly Color InvalidColor = Color.FromRgb(244, 206, 202);
        private Frame _entryFrame;
        private Label _errorLabel;

        /// <summary>
        /// The caption row, set by SetInput.
        /// </summary>
        protected View Header { get; private set; }

        public string Label
        {
            get => (string)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        public bool Required
        {
            get => (bool)GetValue(RequiredProperty);
            set => SetValue(RequiredProperty, value);
        }

        public bool IsValid
        {
            get => (bool)GetValue(IsValidProperty);
            set => SetValue(IsValidProperty, value);
        }

        public string ErrorMessage
        {
            get => (string)GetValue(ErrorMessageProperty);
            set => SetValue(ErrorMessageProperty, value);
        }

        /// <summary>
        /// Builds the field around input. Everything inside binds to this control, so the control's
        /// own BindingContext stays with the page.
        /// </summary>
        protected void SetInput(View input, bool bordered = true)
        {
            var required = new Label { Text = "*" };
            required.SetBinding(IsVisibleProperty, nameof(Required));
            var caption = new Label();
            caption.SetBinding(Xamarin.Forms.Label.TextProperty, nameof(Label));
            caption.SetDynamicResource(StyleProperty, "EntryLabelText");

            _entryFrame = new Frame { CornerRadius = 14.5f, HasShadow = false, Padding = new Thickness(5, 0), Content = input };
            _entryFrame.SetBinding(IsEnabledProperty, nameof(IsEnabled));
            _entryFrame.Triggers.Add(new Trigger(typeof(Frame))
            {
                Property = IsEnabledProperty,
                Value = false,
                Setters = { new Setter { Property = BackgroundColorProperty, Value = new Xamarin.Forms.Internals.DynamicResource("DisabledWhite") } }
            });
            var border = new Frame { CornerRadius = 15, HasShadow = false, Padding = 1, Content = _entryFrame };
            border.SetDynamicResource(BackgroundColorProperty, "PrimaryTeal");
            border.Triggers.Add(new DataTrigger(typeof(Frame))
            {
                Binding = new Binding(nameof(IsValid)),
                Value = false,
                Setters = { new Setter { Property = BackgroundColorProperty, Value = new Xamarin.Forms.Internals.DynamicResource("PrimaryRed") } }
            });
            if (!bordered)
            {
                border.BackgroundColor = _entryFrame.BackgroundColor = Color.Transparent;
            }

            _errorLabel = new Label { VerticalTextAlignment = TextAlignment.Center, HeightRequest = 0, Opacity = 0, Margin = new Thickness(5, 0) };
            _errorLabel.SetBinding(Xamarin.Forms.Label.TextProperty, nameof(ErrorMessage));
            _errorLabel.SetDynamicResource(StyleProperty, "ErrorText");

            Header = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { required, caption } };
            Content = new StackLayout { Spacing = 1, BindingContext = this, Children = { Header, border, _errorLabel } };
        }

        /// <summary>
        /// Tints the field pink and grows the error line to 30 while invalid; reverses both when
        /// valid again. Both use the handle "show", so a quick toggle continues from where it is.
        /// </summary>
        private void ShowValidity(bool isValid)
        {
            if (_entryFrame == null)
            {
                return;
            }
            _entryFrame.ColorTo(isValid ? InvalidColor : Color.White, isValid ? Color.White : InvalidColor, c => _entryFrame.BackgroundColor = c);
            _errorLabel.Animate("show", h => _errorLabel.HeightRequest = h, _errorLabel.Height, isValid ? 0 : 30, 15, 250, isValid ? Easing.SinOut : Easing.SinIn);
            _errorLabel.FadeTo(isValid ? 0 : 1, isValid ? 100u : 500u);
        }
    }
}
