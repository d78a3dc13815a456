/*
 * Code-behind for a Xamarin.Forms ContentView; its constructor only loads the layout defined in
 * its paired XAML.
 */
using Xamarin.Forms;


namespace DRALETO.Mobile.Views
{
    public partial class ImageDialogPage : ContentView
    {
        public ImageDialogPage()
        {
            InitializeComponent();
        }
    }
}
