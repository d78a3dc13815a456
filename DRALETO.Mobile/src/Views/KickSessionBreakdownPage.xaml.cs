/*
 * Xamarin.Forms page code-behind whose constructor only builds the layout declared in its XAML.
 */
using Xamarin.Forms;

namespace DRALETO.Mobile.Views
{
    public partial class KickSessionBreakdownPage : ContentPage
    {
        public KickSessionBreakdownPage()
        {
            InitializeComponent();
        }
    }
}
