/*
 * Code-behind for a Xamarin.Forms page whose content comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRALETO.Mobile.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class FinalizeKickSessionPage : ContentPage
{
    public FinalizeKickSessionPage()
    {
        // Builds the controls declared in XAML onto this page.
        InitializeComponent();
    }
}
