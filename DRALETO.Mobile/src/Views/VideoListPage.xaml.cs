/*
 * Code-behind whose XAML markup is compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace DRALETO.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoListPage
    {
        public VideoListPage()
        {
            // Builds the controls declared in the XAML markup.
            InitializeComponent();
        }
    }
}
