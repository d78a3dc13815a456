/*
 * Xamarin.Forms content page whose constructor only builds the controls declared in its XAML
 * markup.
 */
using DRALETO.Mobile.Controls.Helpers;
using DRALETO.Mobile.Extensions;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace DRALETO.Mobile.Views
{
    public partial class SurveyFinishedPage : ContentPage
    {
        public SurveyFinishedPage ()
        {
            InitializeComponent ();
        }
    }
}
