/*
 * Code-behind for a Xamarin.Forms page whose content comes from its compiled XAML, with no logic
 * of its own.
 */
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Components;
using DRALETO.Resources;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRALETO.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreferencesPage : ContentPage
    {
        public PreferencesPage()
        {
            // Named XAML elements stay null until this call builds them, so any code using them
            // must follow it.
            InitializeComponent();
        }
    }
}
