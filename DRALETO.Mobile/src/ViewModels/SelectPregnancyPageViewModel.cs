/*
 * Builds one numbered row for each pregnancy passed in, plus a "not listed" row when the choice is
 * for a count, and wires each row's Selected event to Select. Select closes the dialog with the
 * chosen id and, unless the dialog serves the kick history, opens the count page or the
 * number-of-babies page.
 */
using DRALETO.DTO;
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Controls;
using DRALETO.Mobile.Services;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;
using System.Collections.Generic;
using System.Linq;
using Xamarin.CommunityToolkit.UI.Views;

namespace DRALETO.Mobile.ViewModels
{
    /// <summary>
    /// Dialog choosing one of the active pregnancies. It closes with the chosen "PregnancyId";
    /// when choosing for a count it also opens the count, with "not listed" counting without one.
    /// </summary>
    public class SelectPregnancyPageViewModel : DraletoDialogPageViewModel
    {
        private IList<SelectPregnancyViewCellViewModel> _pregnancies;
        /// <summary>
        /// Set on open; in kick history mode there is no "not listed" row and choosing a row only
        /// closes the dialog.
        /// </summary>
        private bool _isKickHistory;

        public IList<SelectPregnancyViewCellViewModel> Pregnancies
        {
            get => _pregnancies;
            set => SetProperty(ref _pregnancies, value);
        }

        public DelegateCommand CancelCommand => new DelegateCommand(() => Close());

        public SelectPregnancyPageViewModel(INavigationService navigationService, IDialogService dialogService, AuthService authService, TranslationService translationService, PregnancyService pregnancyService)
            : base(navigationService, dialogService, authService, translationService, pregnancyService)
        {
        }

        public override void OnDialogOpened(IDialogParameters dialogParameters)
        {
            var parameters = new Parameters(dialogParameters);
            _isKickHistory = parameters.IsKickHistory;

            // A missing list counts as empty. Rows are numbered from 1 in the order given, so
            // three pregnancies become 1, 2, 3.
            var pregnancies = (parameters.PregnancyStats ?? new List<PregnancyStatsDto>())
                .Select((p, i) => new SelectPregnancyViewCellViewModel(_translationService, p, i + 1)).ToList();
            if (!_isKickHistory)
            {
                // The "not listed" row carries a null pregnancy and number 0, and is always added
                // last.
                pregnancies.Add(new SelectPregnancyViewCellViewModel(_translationService, null, 0));
            }

            foreach (var cell in pregnancies)
            {
                // The foreach variable is fresh in each iteration, so each handler selects its own
                // row's pregnancy.
                cell.Selected += (s, e) => Select(cell.Pregnancy);
            }

            pregnancies.SetFirstAndLastElements();
            Pregnancies = pregnancies;
            // Empty can only show in kick history mode with no pregnancies, since otherwise the
            // "not listed" row is always present.
            CurrentState = pregnancies.Any() ? LayoutState.None : LayoutState.Empty;
        }

        /// <summary>
        /// A dialog has no page to navigate from, so the count opens by an absolute address.
        /// </summary>
        private async void Select(PregnancyStatsDto pregnancy)
        {
            // The "not listed" row closes with a null PregnancyId, so the caller must accept a
            // missing id.
            Close(new DialogParameters { { "PregnancyId", pregnancy?.PregnancyId } });

            if (_isKickHistory)
            {
                return;
            }

            if (pregnancy == null)
            {
                // Counting without a pregnancy first asks how many babies to count for.
                await _navigationService.NavigateAsync("DraletoApp:///DraletoMasterDetailPage/DraletoNavigationPage/NumberOfBabiesPage");
            }
            else
            {
                await _navigationService.NavigateAsync("DraletoApp:///DraletoMasterDetailPage/DraletoNavigationPage/CountPage",
                    new CountPageViewModel.Parameters { PregnancyId = pregnancy.PregnancyId }.GetNavigationParameters());
            }
        }

        /// <summary>
        /// The parameterless constructor is for the caller building the dialog; the other is what
        /// OnDialogOpened uses to read the values back.
        /// </summary>
        public class Parameters : DraletoDialogParameters<Parameters>
        {
            public Parameters() { }

            public Parameters(IDialogParameters parameters) : base(parameters) { }

            public IList<PregnancyStatsDto> PregnancyStats { get; set; }

            public bool IsKickHistory { get; set; }
        }
    }
}
