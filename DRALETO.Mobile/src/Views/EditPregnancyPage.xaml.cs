/*
 * Code-behind for a page whose XAML markup is compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace DRALETO.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditPregnancyPage
    {
        public EditPregnancyPage()
        {
            // Builds the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
