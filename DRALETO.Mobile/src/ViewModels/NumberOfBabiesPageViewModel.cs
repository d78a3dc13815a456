using DRALETO.Mobile.Application;
using DRALETO.Mobile.Services;
using DRALETO.Mobile.Telemetry.EventModels;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;

namespace DRALETO.Mobile.ViewModels
{
    /// <summary>
    /// Asks how many babies to count for when there is no pregnancy to count for. The app counts
    /// one or two; asking for a third shows why not and reports the attempt.
    /// </summary>
    public class NumberOfBabiesPageViewModel : DraletoPageViewModel
    {
        private int _numberOfBabies = 1;

        public int NumberOfBabies
        {
            get => _numberOfBabies;
            set
            {
                SetProperty(ref _numberOfBabies, value);
                RaisePropertyChanged(nameof(CanDecrease));
            }
        }

        public bool CanDecrease => NumberOfBabies > 1;

        /// <summary>
        /// Stays enabled at two, so that a try for a third gets its message.
        /// </summary>
        public bool CanIncrease => true;

        public DelegateCommand DecreaseCommand => new DelegateCommand(() =>
        {
            if (CanDecrease)
            {
                NumberOfBabies--;
            }
        });

        public DelegateCommand IncreaseCommand => new DelegateCommand(Increase);

        public DelegateCommand StartCountingCommand => new DelegateCommand(async () =>
            await _navigationService.NavigateAsync("CountPage", new CountPageViewModel.Parameters { NumberOfBabies = NumberOfBabies }.GetNavigationParameters()));

        public NumberOfBabiesPageViewModel(INavigationService navigationService, IDialogService dialogService, AuthService authService, TranslationService translationService, PregnancyService pregnancyService)
            : base(navigationService, dialogService, authService, translationService, pregnancyService)
        {
        }

        private void Increase()
        {
            if (NumberOfBabies < 2)
            {
                NumberOfBabies++;
            }
            else
            {
                TelemetryReporting.ReportEvent(new ThreePlusBabyCountAttemptEvent());
                ShowMessage(_translationService.Translate("ErrorTitle"), _translationService.Translate("ThreePlusMessage"));
            }
        }
    }
}
