/*
 * Dialog with three choices: start a new kick session, continue counting with ContinueCounting
 * set, or close. Starting new clears the kick session kept in settings, then routes by the number
 * of active pregnancies the pregnancy service reports. Continuing navigates to the count page
 * without a pregnancy id.
 */
using System.Linq;
using System.Threading.Tasks;
using DRALETO.Mobile.Services;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;

namespace DRALETO.Mobile.ViewModels
{
    public class PreviousKickSessionDialogViewModel : DraletoDialogPageViewModel, IInitializeAsync
    {
        private readonly PregnancyService _pregnancyService;

        public DelegateCommand NewCommand => new DelegateCommand(NewSession);

        public DelegateCommand ContinueCommand => new DelegateCommand(ContinueSession);

        public DelegateCommand CancelCommand => new DelegateCommand(Cancel);

        /// <summary>
        /// Null is passed for the kick session service, and nothing in this class uses it.
        /// </summary>
        public PreviousKickSessionDialogViewModel(INavigationService navigationService, IDialogService dialogService, TranslationService translationService, AuthService authService, PregnancyService pregnancyService) : base(navigationService, dialogService, authService, translationService, pregnancyService, null)
        {
            _pregnancyService = pregnancyService;
        }

        public async Task InitializeAsync(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Drops the unfinished session. The route depends on how many pregnancies are active. One
        /// goes to the count page with its id, several go to pregnancy selection, and none goes to
        /// the number-of-babies page.
        /// </summary>
        public async void NewSession()
        {
            Application.Settings.KickData.CurrentKickSession = null;
            // Active pregnancies come from the service here, not from the cached settings list
            // that the session list page reads.
            var pregnancies = await _pregnancyService.GetActivePregnancies();
            if (pregnancies.Count() == 1)
            {
                var param = new CountPageViewModel.Parameters { PregnancyId = pregnancies.FirstOrDefault().PregnancyId };
                await _navigationService.NavigateAsync("DraletoApp:///DraletoMasterDetailPage/DraletoNavigationPage/CountPage", param.GetNavigationParameters());
            }
            else if (pregnancies.Count() > 0)
            {
                // This dialog closes first, and the selection dialog opens in its place with
                // IsKickHistory false, whereas the session list page passes true.
                Close();
                ShowDialog("SelectPregnancyPage", new SelectPregnancyPageViewModel.Parameters { PregnancyStats = pregnancies, IsKickHistory = false }.GetDialogParameters());
            }
            else
            {
                // The parameters are empty, so the number-of-babies page receives no pregnancy id.
                var param = new NavigationParameters();
                await _navigationService.NavigateAsync("DraletoApp:///DraletoMasterDetailPage/DraletoNavigationPage/NumberOfBabiesPage", param);
            }
        }

        public async void ContinueSession()
        {
            var param = new CountPageViewModel.Parameters { ContinueCounting = true };
            // The navigation task is discarded, so the method returns at once and a failing
            // navigation is not observed here.
            _ = _navigationService.NavigateAsync("DraletoApp:///DraletoMasterDetailPage/DraletoNavigationPage/CountPage", param.GetNavigationParameters());
        }

        public void Cancel()
        {
            Close();
        }
    }
}
