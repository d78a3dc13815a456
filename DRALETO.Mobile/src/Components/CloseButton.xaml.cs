/*
 * A XAML-defined close button view that exposes a bindable Command and passes each newly set
 * command on to its inner control named ButtonControl.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DRALETO.Mobile.Controls;
namespace DRALETO.Mobile.Components
{
    public partial class CloseButton : ContentView
    {
        public CloseButton()
        {
            InitializeComponent();
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// Defaults to null, binds two-way unless a binding overrides it, and calls
        /// CommandPropertyChanged on change.
        /// </summary>
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create("Command", typeof(ICommand), typeof(CloseButton), null, Xamarin.Forms.BindingMode.TwoWay, null, CommandPropertyChanged);
        static void CommandPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (CloseButton)bindable;
            // Reference comparison; rebinding the same command instance skips the forwarding
            // below.
            if (oldValue != newValue)
            {
                control.Command = (ICommand)newValue;
                // Forwards the command, including null, so taps on the inner control run whatever
                // Command is bound here.
                control.ButtonControl.Command = control.Command;
            }
        }
    }
}
