/*
 * Code-behind for a Xamarin.Forms page whose layout is declared in XAML.
 */
using Xamarin.Forms;

namespace DRALETO.Mobile.Views
{
    public partial class CreateAccountPage : ContentPage
    {
        public CreateAccountPage()
        {
            // Builds the XAML-declared controls, so it must run before code touches them.
            InitializeComponent();
        }
    }
}
