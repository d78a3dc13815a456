/*
 * Code-behind for a Xamarin.Forms Grid; its constructor only builds its rows and children from the
 * paired XAML.
 */
using Xamarin.Forms;


namespace DRALETO.Mobile.Views
{
	public partial class MessageDialogPage : Grid
	{
		public MessageDialogPage()
		{
			InitializeComponent();
		}
	}
}
