/*
 * Master-detail page whose content is declared in XAML markup.
 */
namespace DRALETO.Mobile.Views
{
    public partial class DraletoMasterDetailPage : Xamarin.Forms.MasterDetailPage
    {
        public DraletoMasterDetailPage()
        {
            // Builds the XAML-declared layout.
            InitializeComponent();
        }
    }
}
