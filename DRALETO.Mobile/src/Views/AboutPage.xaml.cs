/*
 * Code-behind for a Xamarin.Forms page whose content is declared in XAML.
 */
using DRALETO.Mobile.ViewModels.Interface;
using Xamarin.Forms;

namespace DRALETO.Mobile.Views
{
    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {
            // Builds the XAML-declared controls; without it the page shows nothing.
            InitializeComponent();
        }
    }
}
