/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time; it adds no logic
 * beyond loading that markup.
 */
using DRALETO.DTO.Helpers;
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Components;
using DRALETO.Mobile.Services.Applications.Responses;
using DRALETO.Mobile.Services.Helpers;
using DRALETO.Mobile.Services.Pregnancies.Responses;
using DRALETO.Mobile.ViewModels.Abstracts;
using DRALETO.Mobile.ViewModels.Pregnancies;
using Prism.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRALETO.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PregnancyListPage : ContentPage
    {
        public PregnancyListPage ()
        {
            // Named XAML elements stay null until this call returns.
            InitializeComponent();
        }
    }
}
