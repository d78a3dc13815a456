/*
 * Defines a Grid-based view whose layout comes from its paired XAML, compiled at build time.
 */
using DRALETO.Mobile.Application;
using Prism.Mvvm;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRALETO.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DailyMessagePage : Grid
    {
        public DailyMessagePage()
        {
            // Loads the XAML-declared children; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
