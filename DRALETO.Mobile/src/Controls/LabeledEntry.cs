/*
 * Wraps a transparent Entry in the LabeledControl field and forwards Text, IsPassword, Keyboard
 * and IsEnabled to it. These bindings name this control's properties because SetInput makes the
 * control the BindingContext of everything inside, so the control's own context stays free for the
 * page's bindings.
 */
using Xamarin.Forms;

namespace DRALETO.Mobile.Controls
{
    /// <summary>
    /// A labelled, validated text entry.
    /// </summary>
    public class LabeledEntry : LabeledControl
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(LabeledEntry), string.Empty, BindingMode.TwoWay);

        public static readonly BindableProperty IsPasswordProperty =
            BindableProperty.Create(nameof(IsPassword), typeof(bool), typeof(LabeledEntry), false);

        public static readonly BindableProperty KeyboardProperty =
            BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(LabeledEntry), Keyboard.Default);

        public LabeledEntry()
        {
            var entry = new Entry { BackgroundColor = Color.Transparent };
            // Two-way here and two-way by default on TextProperty, so typing reaches the page and
            // a value set by the page shows in the entry.
            entry.SetBinding(Entry.TextProperty, nameof(Text), BindingMode.TwoWay);
            entry.SetBinding(Entry.IsPasswordProperty, nameof(IsPassword));
            entry.SetBinding(InputView.KeyboardProperty, nameof(Keyboard));
            // Disabling the control also disables the entry, so it stops taking input along with
            // the greyed frame.
            entry.SetBinding(IsEnabledProperty, nameof(IsEnabled));
            SetInput(entry);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public bool IsPassword
        {
            get => (bool)GetValue(IsPasswordProperty);
            set => SetValue(IsPasswordProperty, value);
        }

        public Keyboard Keyboard
        {
            get => (Keyboard)GetValue(KeyboardProperty);
            set => SetValue(KeyboardProperty, value);
        }
    }
}
