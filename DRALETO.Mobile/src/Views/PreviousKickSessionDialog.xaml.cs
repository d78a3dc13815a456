/*
 * Popup page whose code-behind only builds the layout declared in its paired XAML.
 */
using Prism.Mvvm;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace DRALETO.Mobile.Views
{
    public partial class PreviousKickSessionDialog : PopupPage
    {
        public PreviousKickSessionDialog()
        {
            // Without this call, the popup's XAML-declared content would not be created.
            InitializeComponent();
        }
    }
}
