/*
 * Xamarin.Forms page code-behind; its XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRALETO.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)] 
    public partial class FeedbackPage : ContentPage
    {
        public FeedbackPage()
        {
            // Builds the XAML-declared controls.
            InitializeComponent();
        }
    }
}
