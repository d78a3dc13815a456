/*
 * Code-behind for a Xamarin.Forms page whose content is defined in its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRALETO.Mobile.Views
{
    public partial class MovementStrengthDialogPage : ContentPage
    {
        public MovementStrengthDialogPage()
        {
            // Loads the XAML layout; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
