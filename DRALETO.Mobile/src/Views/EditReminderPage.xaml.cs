/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time, adding no
 * logic.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DRALETO.Mobile.Application;

namespace DRALETO.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditReminderPage : ContentPage
    {
        public EditReminderPage ()
        {
            // Builds the XAML-declared controls, so any code touching named elements must come
            // after this call.
            InitializeComponent ();
        }
    }
}
