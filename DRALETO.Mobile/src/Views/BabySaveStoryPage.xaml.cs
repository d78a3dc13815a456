/*
 * Code-behind for a Xamarin.Forms page whose layout comes from XAML compiled at build time.
 */
using DRALETO.Mobile.Components;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRALETO.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BabySaveStoryPage : ContentPage
    {
        public BabySaveStoryPage()
        {
            // Builds the XAML-defined controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
