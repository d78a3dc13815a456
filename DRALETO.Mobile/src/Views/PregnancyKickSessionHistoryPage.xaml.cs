/*
 * Code-behind for a Xamarin.Forms page whose constructor builds its XAML-declared content.
 */
namespace DRALETO.Mobile.Views
{
	public partial class PregnancyKickSessionHistoryPage : Xamarin.Forms.ContentPage
	{
		public PregnancyKickSessionHistoryPage()
		{
			InitializeComponent();
		}
	}
}
