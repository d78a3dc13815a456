using Xamarin.Forms;

namespace DRALETO.Mobile.Views
{
    public partial class KickSessionListPage : ContentPage
    {
        public KickSessionListPage()
        {
            // Builds the page's controls from its XAML markup; must run before using them.
            InitializeComponent();
        }
    }
}
