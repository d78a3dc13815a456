/*
 * Code-behind for a Xamarin.Forms page with no logic beyond loading its XAML layout.
 */
using DRALETO.Mobile.Controls.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRALETO.Mobile.Views
{
    public partial class PartnerListPage : ContentPage
    {
        public PartnerListPage()
        {
            InitializeComponent();
        }
    }
}
