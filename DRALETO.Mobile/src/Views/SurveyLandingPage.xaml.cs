/*
 * Xamarin.Forms page whose layout comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRALETO.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SurveyLandingPage : ContentPage
    {
        public SurveyLandingPage()
        {
            // Builds the XAML-declared controls.
            InitializeComponent();
        }
    }
}
