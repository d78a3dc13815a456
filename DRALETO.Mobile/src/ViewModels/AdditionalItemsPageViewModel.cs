using Prism.Navigation;
using Prism.Services.Dialogs;
using Xamarin.CommunityToolkit.UI.Views;
using DRALETO.Mobile.Services;

namespace DRALETO.Mobile.ViewModels
{
    /// <summary>
    /// Page with no logic of its own. Everything comes from DraletoPageViewModel, which here
    /// receives null as its last argument.
    /// </summary>
    public class AdditionalItemsPageViewModel : DraletoPageViewModel
    {
        public AdditionalItemsPageViewModel(INavigationService navigationService, 
            IDialogService dialogService, 
            AuthService authService,
            TranslationService translationService,
            PregnancyService pregnancyService) : base(navigationService, dialogService, authService, translationService, pregnancyService, null)
        {
            
        }
    }
}
