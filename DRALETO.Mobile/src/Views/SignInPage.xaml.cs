/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time; it adds no
 * behaviour.
 */
using DRALETO.Mobile.ViewModels;
using DRALETO.Mobile.ViewModels.SideMenu;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRALETO.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignInPage : ContentPage
    {
        public SignInPage()
        {
            // Builds the controls declared in XAML; named elements exist only after this call.
            InitializeComponent();
        }
    }
}
