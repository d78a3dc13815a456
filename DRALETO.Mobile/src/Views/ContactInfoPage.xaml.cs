/*
 * Code-behind for a Xamarin.Forms page whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRALETO.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactInfoPage : ContentPage
    {
        #region Constructors

        public ContactInfoPage()
        {
            // Builds the XAML content; named elements stay null until this call runs.
            InitializeComponent();
        }

        #endregion Constructors
    }
}
