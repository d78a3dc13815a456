/*
 * Code-behind for a list view cell whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRALETO.Mobile.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PregnancyViewCell : ViewCell
	{
		public PregnancyViewCell()
		{
			InitializeComponent();
		}
	}
}
