/*
 * Exposes a bindable command property and makes the control itself the binding context of its
 * refresh button, so a command bound from outside reaches that button through the control's own
 * properties.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRALETO.Mobile.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotConnectedControl : ContentView
    {
        public NotConnectedControl()
        {
            this.InitializeComponent();
            // Overrides the context the button would otherwise inherit from its parent, so its
            // bindings resolve against this control rather than the page's view model.
            this.RefreshButtonControl.BindingContext = this;
        }

        public static readonly BindableProperty RefreshCommandProperty =
            BindableProperty.Create(nameof(RefreshCommand), typeof(ICommand), typeof(NotConnectedControl),
                propertyChanged: RefreshCommandPropertyChanged);
        public ICommand RefreshCommand
        {
            get => (ICommand)GetValue(RefreshCommandProperty);
            set => SetValue(RefreshCommandProperty, value);
        }

        private static void RefreshCommandPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is NotConnectedControl control)) return;

            if (oldValue != newValue)
            {
                control.RefreshCommand = (ICommand)newValue;
            }
        }
    }
}
