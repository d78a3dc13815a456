/*
 * Xamarin.Forms page whose whole layout comes from its paired XAML.
 */
using Xamarin.Forms;

namespace DRALETO.Mobile.Views
{
	public partial class EulaPage : ContentPage
	{
		public EulaPage()
		{
			// Loads the XAML markup, creating the page's content and named elements.
			InitializeComponent();
		}
	}
}
