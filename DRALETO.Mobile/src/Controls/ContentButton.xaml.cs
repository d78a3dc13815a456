/*
 * Makes any content view act as a tappable button: a tap plays a brief shrink-and-restore
 * animation, then runs the bound command. The command is stored in a bindable property, so it can
 * be supplied through data binding.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRALETO.Mobile.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContentButton : ContentView
    {
        public static readonly BindableProperty CommandProperty =
      BindableProperty.Create("Command",
                              typeof(ICommand),
                              typeof(ContentButton),
                              null,
                              BindingMode.OneWay,
                              null,
                              CommandPropertyChanged);

        private readonly Xamarin.Forms.TapGestureRecognizer _tapGestureRecognizer;

        public ContentButton()
        {
            _tapGestureRecognizer = new Xamarin.Forms.TapGestureRecognizer();
            _tapGestureRecognizer.Tapped += async (s, e) =>
            {
                if (IsEnabled)
                {
                    // Taps that arrive during the animation are ignored, because the handler
                    // checks IsEnabled before doing anything.
                    IsEnabled = false;

                    // Shrinks to 95% over 50 ms, then returns to full size over 25 ms.
                    await this.ScaleTo(0.95, 50u, Easing.CubicOut);
                    await this.ScaleTo(1, 25, Easing.CubicIn);

                    IsEnabled = true;

                    // The command runs with a null parameter, after the view is re-enabled.
                    // Nothing runs when no command is set.
                    Command?.Execute(null);
                }
            };

            GestureRecognizers.Add(_tapGestureRecognizer);
        }

        public ICommand Command
        {
            set { SetValue(CommandProperty, value); }
            get { return (ICommand)GetValue(CommandProperty); }
        }

        static void CommandPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((ContentButton)bindable).Command = (ICommand)newValue;
        }

    }
}
