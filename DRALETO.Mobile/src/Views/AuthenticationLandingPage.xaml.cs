/*
 * Code-behind for a Xamarin.Forms content page whose XAML layout is compiled at build time.
 */
using DRALETO.Mobile.Application;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRALETO.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AuthenticationLandingPage : ContentPage
    {
        public AuthenticationLandingPage()
        {
            // Builds the controls declared in the page's XAML; named elements are unset before
            // this call.
            InitializeComponent();
        }
    }
}
