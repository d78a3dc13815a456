/*
 * Offers to open the store for a newer version, or to close without doing so.
 */
using DRALETO.Mobile.Services;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;

namespace DRALETO.Mobile.ViewModels
{
    /// <summary>
    /// Tells that a newer version is in the store; updating opens the store page.
    /// </summary>
    public class UpdateAvailableDialogPageViewModel : DraletoDialogPageViewModel
    {
        private readonly AppStoreService _appStoreService;

        public DelegateCommand UpdateCommand => new DelegateCommand(() =>
        {
            // The store is opened before the dialog closes.
            _appStoreService.OpenAppStore();
            Close();
        });

        /// <summary>
        /// Closes without opening the store or passing anything back.
        /// </summary>
        public DelegateCommand CloseCommand => new DelegateCommand(() => Close());

        public UpdateAvailableDialogPageViewModel(INavigationService navigationService, IDialogService dialogService, AuthService authService, TranslationService translationService, PregnancyService pregnancyService, AppStoreService appStoreService) : base(navigationService, dialogService, authService, translationService, pregnancyService)
        {
            _appStoreService = appStoreService;
        }
    }
}
