/*
 * A content view whose whole visual tree comes from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRALETO.Mobile.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotConnectedBannerControl : ContentView
    {
        public NotConnectedBannerControl()
        {
            // Builds the children declared in XAML; the view is empty until this runs.
            InitializeComponent();
        }
    }
}
