/*
 * Builds a centred card inside a Frame whose icon, title, message and button are bound by name to
 * this control's own bindable properties. The inner StackLayout's BindingContext is the control
 * itself, so changing TitleText, MessageText, IconSource, ButtonText, Command or ShowButton
 * updates the matching child without any change handler. Colours and text styles come from app
 * resources by key through SetDynamicResource, so they follow changes to those resources at run
 * time.
 */
using System.Windows.Input;
using DRALETO.Mobile.Controls;
using Xamarin.Forms;

namespace DRALETO.Mobile.Components
{
    /// <summary>
    /// A panel with an icon, a title, a message and an optional button, shown for empty lists,
    /// errors and notices.
    /// </summary>
    public class ContentMessageControl : ContentView
    {
        public static readonly BindableProperty TitleTextProperty =
            BindableProperty.Create(nameof(TitleText), typeof(string), typeof(ContentMessageControl), string.Empty);

        public static readonly BindableProperty MessageTextProperty =
            BindableProperty.Create(nameof(MessageText), typeof(string), typeof(ContentMessageControl), string.Empty);

        public static readonly BindableProperty IconSourceProperty =
            BindableProperty.Create(nameof(IconSource), typeof(string), typeof(ContentMessageControl), string.Empty);

        /// <summary>
        /// ShowButton defaults to true, so the button is visible unless a caller sets it false; a
        /// visible button with the default empty ButtonText shows no text.
        /// </summary>
        public static readonly BindableProperty ShowButtonProperty =
            BindableProperty.Create(nameof(ShowButton), typeof(bool), typeof(ContentMessageControl), true);

        public static readonly BindableProperty ButtonTextProperty =
            BindableProperty.Create(nameof(ButtonText), typeof(string), typeof(ContentMessageControl), string.Empty);

        /// <summary>
        /// Command has no default value, so the button holds a null command until one is bound or
        /// set.
        /// </summary>
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ContentMessageControl));

        public ContentMessageControl()
        {
            var icon = new IconView { WidthRequest = 75, HeightRequest = 75, HorizontalOptions = LayoutOptions.Center };
            icon.SetBinding(IconView.SourceProperty, nameof(IconSource));
            // SetDynamicResource looks up the "PrimaryRed" key in the resource dictionaries and
            // applies it again whenever that resource is replaced.
            icon.SetDynamicResource(IconView.ForegroundProperty, "PrimaryRed");
            var title = new Label { HorizontalOptions = LayoutOptions.Center, HorizontalTextAlignment = TextAlignment.Center };
            title.SetBinding(Label.TextProperty, nameof(TitleText));
            title.SetDynamicResource(StyleProperty, "TitleText");
            var message = new ExtendedLabel { IsJustified = true, HorizontalOptions = LayoutOptions.Center, HorizontalTextAlignment = TextAlignment.Center };
            message.SetBinding(Label.TextProperty, nameof(MessageText));
            message.SetDynamicResource(StyleProperty, "BodyText");
            var button = new Button();
            button.SetBinding(Button.TextProperty, nameof(ButtonText));
            button.SetBinding(Button.CommandProperty, nameof(Command));
            // IsVisibleProperty here is the VisualElement property inherited by Button, so this
            // binds the button's own visibility to ShowButton.
            button.SetBinding(IsVisibleProperty, nameof(ShowButton));
            button.SetDynamicResource(StyleProperty, "SmallPrimaryButton");
            // The name-only bindings above resolve because BindingContext = this on the
            // StackLayout flows down to its four children. A BindingContext set on this control
            // from outside does not reach them, because the explicitly set context on the
            // StackLayout takes precedence over an inherited one.
            Content = new Frame
            {
                Margin = 15,
                VerticalOptions = LayoutOptions.Center,
                Content = new StackLayout { HorizontalOptions = LayoutOptions.Center, Spacing = 15, Padding = 15, BindingContext = this, Children = { icon, title, message, button } }
            };
        }

        public string TitleText
        {
            get => (string)GetValue(TitleTextProperty);
            set => SetValue(TitleTextProperty, value);
        }

        public string MessageText
        {
            get => (string)GetValue(MessageTextProperty);
            set => SetValue(MessageTextProperty, value);
        }

        public string IconSource
        {
            get => (string)GetValue(IconSourceProperty);
            set => SetValue(IconSourceProperty, value);
        }

        public bool ShowButton
        {
            get => (bool)GetValue(ShowButtonProperty);
            set => SetValue(ShowButtonProperty, value);
        }

        public string ButtonText
        {
            get => (string)GetValue(ButtonTextProperty);
            set => SetValue(ButtonTextProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }
    }
}
