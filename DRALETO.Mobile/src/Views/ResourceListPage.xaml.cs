/*
 * Xamarin.Forms page whose constructor only loads the layout declared in XAML.
 */
using DRALETO.Mobile.Controls;
using DRALETO.Mobile.Controls.Helpers;
using Xamarin.Forms;

namespace DRALETO.Mobile.Views
{
    public partial class ResourceListPage : ContentPage
    {
        public ResourceListPage()
        {
            // Builds the page's controls from its XAML; without it the page stays empty.
            InitializeComponent();
        }
    }
}
