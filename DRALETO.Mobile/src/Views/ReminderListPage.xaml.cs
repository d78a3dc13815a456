/*
 * Xamarin.Forms page whose constructor only builds its layout through the generated
 * InitializeComponent.
 */
namespace DRALETO.Mobile.Views
{
    public partial class ReminderListPage : Xamarin.Forms.ContentPage
    {
        public ReminderListPage()
        {
            InitializeComponent();
        }
    }
}
