/*
 * Content page whose XAML is compiled at build time and loaded on construction, with no added
 * behaviour.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRALETO.Mobile.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RetiredAppPage : ContentPage
	{
		public RetiredAppPage()
		{
			InitializeComponent();
		}
	}
}
