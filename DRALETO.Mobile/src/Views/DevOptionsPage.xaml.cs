/*
 * Code-behind for a Xamarin.Forms page whose layout is defined in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRALETO.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DevOptionsPage : ContentPage
    {
        public DevOptionsPage()
        {
            // Builds the XAML-declared controls; run this before touching any of them.
            InitializeComponent();
        }
    }
}
