using DRALETO.Mobile.Services;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;

namespace DRALETO.Mobile.ViewModels
{
    /// <summary>
    /// Explains the movement strength scale; shown as a modal page, which Close leaves.
    /// </summary>
    public class MovementStrengthDialogPageViewModel : DraletoDialogPageViewModel
    {
        public DelegateCommand CloseCommand => new DelegateCommand(() => Close());

        public MovementStrengthDialogPageViewModel(INavigationService navigationService, IDialogService dialogService, AuthService authService, TranslationService translationService, PregnancyService pregnancyService) : base(navigationService, dialogService, authService, translationService, pregnancyService)
        {
        }
    }
}
