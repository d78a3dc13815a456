/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled ahead of time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRALETO.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NumberOfBabiesPage : ContentPage
    {
        public NumberOfBabiesPage()
        {
            // Without this call, the controls declared in XAML never appear.
            InitializeComponent();
        }
    }
}
