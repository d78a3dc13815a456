/*
 * Code-behind for a Xamarin.Forms page whose layout comes wholly from its compiled XAML.
 */
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRALETO.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PregnancyInfoPage : ContentPage
    {
        public PregnancyInfoPage()
        {
            // Builds the XAML-defined elements, so it must run before any named element is used.
            InitializeComponent();
        }
    }
}
