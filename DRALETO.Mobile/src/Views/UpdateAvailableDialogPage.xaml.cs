/*
 * Code-behind for a XAML-compiled ContentView whose constructor only loads its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRALETO.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateAvailableDialogPage : ContentView
    {
        public UpdateAvailableDialogPage()
        {
            // Without this call, the controls declared in XAML are never built.
            InitializeComponent();
        }
    }
}
