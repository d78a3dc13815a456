/*
 * Code-behind page whose layout is defined in XAML.
 */
using Xamarin.Forms;

namespace DRALETO.Mobile.Views
{
    public partial class ChangePasswordPage : ContentPage
    {
        public ChangePasswordPage()
        {
            // Builds the XAML-declared controls before they are used.
            InitializeComponent();
        }
    }
}
