/*
 * A frame holding a red close icon and a centred text label in the same grid cell, with only one
 * of them visible at a time. Text decides which one shows. A tap on the frame runs Command with a
 * null parameter, but only while the frame is enabled.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace DRALETO.Mobile.Controls
{
    /// <summary>
    /// A tappable frame showing its Text centred, or a close icon when it has no text.
    /// </summary>
    public class FrameButton : Frame
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(FrameButton), string.Empty,
                propertyChanged: (b, o, n) => ((FrameButton)b).TextChanged((string)n));

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(FrameButton));

        /// <summary>
        /// Hidden at first because the default empty Text never raises the change handler, so the
        /// icon shows until real text is set.
        /// </summary>
        private readonly Label _label = new Label { HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, IsVisible = false };
        private readonly IconView _icon = new IconView { Source = "close.png", HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };

        public FrameButton()
        {
            // A dynamic resource, so the icon takes whatever colour the PrimaryRed entry holds.
            _icon.SetDynamicResource(IconView.ForegroundProperty, "PrimaryRed");
            Content = new Grid { Children = { _icon, _label } };
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) =>
            {
                // IsEnabled alone gates the tap; the command's CanExecute is not consulted here.
                if (IsEnabled)
                {
                    Command?.Execute(null);
                }
            };
            GestureRecognizers.Add(tap);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        private void TextChanged(string text)
        {
            _label.Text = text;
            // Null and empty text both bring back the icon, but a single space counts as text and
            // shows a blank label.
            _label.IsVisible = !string.IsNullOrEmpty(text);
            _icon.IsVisible = !_label.IsVisible;
        }
    }
}
