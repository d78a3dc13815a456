/*
 * Code-behind whose constructor builds this class's controls from XAML compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace DRALETO.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FaqPage
    {
        /// <summary>
        /// Without InitializeComponent, none of the XAML-declared elements are created.
        /// </summary>
        public FaqPage() => InitializeComponent();
    }
}
