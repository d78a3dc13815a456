/*
 * Xamarin.Forms page whose constructor only builds the layout declared in its XAML.
 */
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Controls;
using DRALETO.Mobile.Controls.Helpers;
using Xamarin.Forms;

namespace DRALETO.Mobile.Views
{
    public partial class CountPage : ContentPage
    {
        public CountPage()
        {
            // Named XAML elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
