/*
 * Takes the counted session from the navigation parameters, builds one strength row per baby and,
 * on finalize, validates every row before writing strengths and notes back into the session. It
 * then saves the session and clears the current session from Settings. Next it either opens
 * EditPregnancyPage, with ShowResults passed as its success action, or goes straight to the
 * results. The _saved flag ties the two paths together: when the user comes back here without
 * adding a pregnancy, OnNavigatedTo continues to the results.
 */
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Application;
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
    /// Rates each baby's movement strength and takes notes, then saves the counted session and
    /// shows its results. A session with no pregnancy is kept on the device; a signed-in user
    /// adds the pregnancy for it first, which links and sends it.
    /// </summary>
    public class FinalizeKickSessionPageViewModel : DraletoPageViewModel, IInitialize, INavigatedAware
    {
        private IList<KickStrengthViewModel> _kickStrengths;
        private string _notes;
        /// <summary>
        /// Set in Initialize, and replaced by the saved copy after saving when the save returns
        /// data.
        /// </summary>
        private KickSessionDto _kickSession;
        /// <summary>
        /// Becomes true only after a save, so the first arrival on this page does not jump to the
        /// results.
        /// </summary>
        private bool _saved;

        public IList<KickStrengthViewModel> KickStrengths
        {
            get => _kickStrengths;
            set => SetProperty(ref _kickStrengths, value);
        }

        public string Notes
        {
            get => _notes;
            set => SetProperty(ref _notes, value);
        }

        public DelegateCommand ShowKickStrengthMessageCommand => new DelegateCommand(async () => await _navigationService.NavigateAsync("MovementStrengthDialogPage", useModalNavigation: true));

        public DelegateCommand FinalizeKickSessionCommand => new DelegateCommand(FinalizeKickSession);

        /// <summary>
        /// Goes back to the count page with UndoLastKick set instead of finalizing.
        /// </summary>
        public DelegateCommand UndoLastKickCommand => new DelegateCommand(async () =>
            await _navigationService.GoBackAsync(new CountPageViewModel.Parameters { UndoLastKick = true }.GetNavigationParameters()));

        public FinalizeKickSessionPageViewModel(INavigationService navigationService, IDialogService dialogService, AuthService authService, TranslationService translationService, PregnancyService pregnancyService, KickSessionService kickSessionService)
            : base(navigationService, dialogService, authService, translationService, pregnancyService, kickSessionService)
        {
        }

        public void Initialize(INavigationParameters navigationParameters)
        {
            // Expects the session parameter to be present with its BabyKicks filled; rows are
            // built in the same order as that list.
            _kickSession = new Parameters(navigationParameters).KickSession;
            KickStrengths = _kickSession.BabyKicks
                .Select(b => new KickStrengthViewModel(_translationService, b.BabyName, b.BabyIndex, _kickSession.BabyKicks.Count > 1)).ToList();
            CurrentState = LayoutState.None;
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Back from adding a pregnancy without adding one, the saved session goes on to its
        /// results.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (_saved)
            {
                ShowResults();
            }
        }

        private async void FinalizeKickSession()
        {
            // ToList makes every row run its validation and show its own error. Without it, All
            // would stop at the first invalid row.
            if (!KickStrengths.Select(k => k.Strength.Validate()).ToList().All(valid => valid))
            {
                return;
            }

            CurrentState = LayoutState.Saving;
            foreach (var strength in KickStrengths)
            {
                // Rows were built from this same BabyKicks list, so each BabyIndex finds its
                // entry.
                _kickSession.BabyKicks.First(b => b.BabyIndex == strength.BabyIndex).Strength = strength.Strength.Value;
            }
            _kickSession.Notes = Notes;

            // If the save returns no data, the in-memory session is kept so the next steps still
            // have an Id and a PregnancyId to work with.
            _kickSession = (await _kickSessionService.SaveKickSession(_kickSession, true)).Data ?? _kickSession;
            // Clearing the current session stops the landing page from offering to resume this
            // count.
            Settings.KickData.CurrentKickSession = null;
            _saved = true;

            // Only a signed-in user with a session that has no pregnancy is sent to add one.
            // Everyone else goes straight to the results.
            if (_authService.IsLoggedIn() && _kickSession.PregnancyId == null)
            {
                await _navigationService.NavigateAsync("EditPregnancyPage", new EditPregnancyPageViewModel.Parameters { KickSession = _kickSession, IsAddingOrpahnedSessions = true, SuccessAction = ShowResults }.GetNavigationParameters());
            }
            else
            {
                ShowResults();
            }
        }

        /// <summary>
        /// The results are those of the session as kept on the phone, linked to its pregnancy once
        /// one is added.
        /// </summary>
        private async void ShowResults()
        {
            // The results use the stored copy from RecentKickSessions, which carries its pregnancy
            // link once one is added, and fall back to the in-memory session when no Id matches.
            var parameters = new CountResultsPageViewModel.Parameters { KickSession = Settings.KickData.RecentKickSessions.FirstOrDefault(s => s.Id == _kickSession.Id) ?? _kickSession };
            // The absolute URI rebuilds the stack as shell, navigation page and results, so going
            // back does not return to the count or finalize pages.
            await _navigationService.NavigateAsync("DraletoApp:///DraletoMasterDetailPage/DraletoNavigationPage/CountResultsPage", parameters.GetNavigationParameters());
        }

        public class Parameters : DraletoNavigationParameters<Parameters>
        {
            public Parameters() { }

            public Parameters(INavigationParameters parameters) : base(parameters) { }

            public KickSessionDto KickSession { get; set; }
        }
    }
}
