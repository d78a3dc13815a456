/*
 * Code-behind for a XAML content page whose constructor only builds the view defined in its
 * compiled markup.
 */
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRALETO.Mobile.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LanguageSelectionPage : ContentPage
    {
		public LanguageSelectionPage()
		{
			// Creates the elements declared in the XAML, so they exist after construction.
			InitializeComponent();
		}
	}
}
