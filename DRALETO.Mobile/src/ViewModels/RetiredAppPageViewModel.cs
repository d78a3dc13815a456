using DRALETO.Mobile.Services;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;

namespace DRALETO.Mobile.ViewModels
{
    /// <summary>
    /// Shown alone when this version is no longer supported; its only action opens the store.
    /// </summary>
    public class RetiredAppPageViewModel : DraletoPageViewModel
    {
        private readonly AppStoreService _appStoreService;

        public DelegateCommand UpdateCommand => new DelegateCommand(_appStoreService.OpenAppStore);

        public RetiredAppPageViewModel(INavigationService navigationService, IDialogService dialogService, AuthService authService, TranslationService translationService, PregnancyService pregnancyService, AppStoreService appStoreService) : base(navigationService, dialogService, authService, translationService, pregnancyService)
        {
            _appStoreService = appStoreService;
        }
    }
}
