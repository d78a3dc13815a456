/*
 * Code-behind for a Xamarin.Forms page; its constructor only builds the layout declared in its
 * XAML.
 */
using DRALETO.DTO.ApplicationProfile.Models;
using DRALETO.Mobile.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRALETO.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountPage : ContentPage
    {
        public AccountPage()
        {
            // Named XAML elements stay null until this call creates them.
            InitializeComponent();
        }
    }
}
