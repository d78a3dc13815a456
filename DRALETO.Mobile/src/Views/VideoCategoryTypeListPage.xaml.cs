/*
 * Code-behind for a Xamarin.Forms page whose layout is defined in compiled XAML.
 */
using Xamarin.Forms.Xaml;

namespace DRALETO.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoCategoryTypeListPage : Xamarin.Forms.ContentPage
    {
        public VideoCategoryTypeListPage()
        {
            // Builds the XAML-defined content, so it must run before page elements are used.
            InitializeComponent();
        }
    }
}
