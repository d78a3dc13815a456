/*
 * Code-behind for a Xamarin.Forms page whose layout comes from build-compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRALETO.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BabySaveStoryListPage : ContentPage
    {
        public BabySaveStoryListPage()
        {
            // Builds the XAML-declared controls, which are unset until this call.
            InitializeComponent();
        }
    }
}
