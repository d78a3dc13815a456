/*
 * Puts an icon and a label side by side, centred inside a ContentButton with padding 10, and
 * forwards the button's command to Command. The button's BindingContext is this control, so
 * IconSource, Text and ForegroundColor reach the icon and label through plain bindings while the
 * control's own context stays with the page. ForegroundColor tints both the icon and the text and
 * defaults to white.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace DRALETO.Mobile.Controls
{
    /// <summary>
    /// A button with a leading icon; icon and text take ForegroundColor, a tap runs Command.
    /// </summary>
    public class IconButtonView : ContentView
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(IconButtonView), string.Empty);

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(IconButtonView));

        public static readonly BindableProperty IconSourceProperty =
            BindableProperty.Create(nameof(IconSource), typeof(string), typeof(IconButtonView), string.Empty);

        public static readonly BindableProperty ForegroundColorProperty =
            BindableProperty.Create(nameof(ForegroundColor), typeof(Color), typeof(IconButtonView), Color.White);

        public IconButtonView()
        {
            // The icon is fixed at 20 by 20 whatever the text size.
            var icon = new IconView { WidthRequest = 20, HeightRequest = 20, VerticalOptions = LayoutOptions.Center };
            icon.SetBinding(IconView.SourceProperty, nameof(IconSource));
            icon.SetBinding(IconView.ForegroundProperty, nameof(ForegroundColor));
            var text = new Label { VerticalOptions = LayoutOptions.Center };
            text.SetBinding(Label.TextProperty, nameof(Text));
            text.SetBinding(Label.TextColorProperty, nameof(ForegroundColor));
            // The icon and label are inside this button, so they inherit its BindingContext, which
            // is this control.
            var button = new ContentButton
            {
                BindingContext = this,
                Padding = 10,
                Content = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 10, HorizontalOptions = LayoutOptions.Center, Children = { icon, text } }
            };
            // A binding rather than a one-time assignment, so the button picks up a Command that
            // is set or replaced after construction.
            button.SetBinding(ContentButton.CommandProperty, nameof(Command));
            Content = button;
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

        public string IconSource
        {
            get => (string)GetValue(IconSourceProperty);
            set => SetValue(IconSourceProperty, value);
        }

        public Color ForegroundColor
        {
            get => (Color)GetValue(ForegroundColorProperty);
            set => SetValue(ForegroundColorProperty, value);
        }
    }
}
