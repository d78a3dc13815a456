/*
 * Builds one ResultsBabyViewModel per BabyKicks entry of the KickSessionDto passed in through
 * navigation, and keeps SelectedBaby in step with SelectedBabyIndex as tags are tapped. Initialize
 * must run first, because every command reads _kickSession. FinishSession and FullHistory branch
 * on whether the user is signed in and on the session's pregnancy, and Share hands the session to
 * SocialService.
 */
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Controls;
using DRALETO.Mobile.Services;
using DRALETO.Mobile.Telemetry.EventModels;
using DRALETO.Mobile.ViewModels.Count;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;
using System.Collections.Generic;
using System.Linq;
using Xamarin.CommunityToolkit.UI.Views;

namespace DRALETO.Mobile.ViewModels
{
    /// <summary>
    /// A saved session's results per baby, against the averages and the last sessions. Finishing
    /// offers sign-in to a signed-out user, else opens the post-session survey when the server
    /// has one, else goes home (where the review prompt shows when due).
    /// </summary>
    public class CountResultsPageViewModel : DraletoPageViewModel, IInitialize
    {
        private readonly SurveyTemplateService _surveyTemplateService;
        private readonly SocialService _socialService;

        private IList<ITagItem> _babies;
        private ITagItem _selectedBaby;
        private int _selectedBabyIndex;
        private bool _isMultiples;
        private string _notes;
        private KickSessionDto _kickSession;

        public IList<ITagItem> Babies
        {
            get => _babies;
            set => SetProperty(ref _babies, value);
        }

        public ITagItem SelectedBaby
        {
            get => _selectedBaby;
            set => SetProperty(ref _selectedBaby, value);
        }

        public int SelectedBabyIndex
        {
            get => _selectedBabyIndex;
            set
            {
                // SelectedBaby follows the index. An index that no baby has, or a null Babies,
                // leaves the previous selection in place.
                SetProperty(ref _selectedBabyIndex, value);
                SelectedBaby = Babies?.FirstOrDefault(b => b.Index == value) ?? SelectedBaby;
            }
        }

        public bool IsMultiples
        {
            get => _isMultiples;
            set => SetProperty(ref _isMultiples, value);
        }

        public string Notes
        {
            get => _notes;
            set => SetProperty(ref _notes, value);
        }

        public DelegateCommand FinishSessionCommand => new DelegateCommand(FinishSession);

        public DelegateCommand FullHistoryCommand => new DelegateCommand(FullHistory);

        public DelegateCommand ShareCommand => new DelegateCommand(() => _socialService.ShareResults(_kickSession.PregnancyId, _kickSession));

        public CountResultsPageViewModel(INavigationService navigationService, IDialogService dialogService, AuthService authService, TranslationService translationService, PregnancyService pregnancyService,
            KickSessionService kickSessionService, SurveyTemplateService surveyTemplateService, SocialService socialService)
            : base(navigationService, dialogService, authService, translationService, pregnancyService, kickSessionService)
        {
            _surveyTemplateService = surveyTemplateService;
            _socialService = socialService;
        }

        public void Initialize(INavigationParameters navigationParameters)
        {
            _kickSession = new Parameters(navigationParameters).KickSession;

            // Sorting by BabyIndex puts the tags in index order. Each baby receives the kick
            // session service and the whole session along with its own kicks.
            var babies = _kickSession.BabyKicks.OrderBy(b => b.BabyIndex).Select(b => new ResultsBabyViewModel(_kickSessionService, b, _kickSession)).ToList();
            foreach (var baby in babies)
            {
                // A foreach gives each iteration its own baby variable, so each tag's handler
                // selects that tag's own index.
                baby.SelectTagEvent += (s, e) => SelectedBabyIndex = baby.Index;
            }

            Babies = babies.Cast<ITagItem>().ToList();
            IsMultiples = babies.Count > 1;
            Notes = _kickSession.Notes;
            // This selects the baby with the lowest BabyIndex, which is first after sorting.
            SelectedBabyIndex = babies[0].Index;
            CurrentState = LayoutState.None;
        }

        private async void FinishSession()
        {
            if (!_authService.IsLoggedIn())
            {
                // A signed-out user gets the prompt instead of the survey. Accepting opens the
                // authentication dialog with this session; declining goes home through
                // DeclineLogin.
                ShowLoginPrompt(() => ShowAuthenticationDialog(_kickSession), DeclineLogin);
                return;
            }

            CurrentState = LayoutState.Loading;
            // A session without a pregnancy skips the server request, and the Loading state covers
            // only that request.
            var survey = _kickSession.PregnancyId == null ? null : await _surveyTemplateService.GetPostKickingSurvey(_kickSession.PregnancyId.Value);
            CurrentState = LayoutState.None;

            if (survey?.SurveyTemplate != null)
            {
                // PregnancyId has a value on this branch, since survey stays null when it is null.
                // SuccessAction returns home once the survey is done.
                var parameters = new SurveyLandingPageViewModel.Parameters { Survey = survey, PregnancyId = _kickSession.PregnancyId.Value, SuccessAction = () => GoBackToLandingPage() };
                await _navigationService.NavigateAsync("DraletoNavigationPage/SurveyLandingPage", parameters.GetNavigationParameters(), true);
            }
            else
            {
                GoBackToLandingPage();
            }
        }

        private void DeclineLogin()
        {
            // The decline count is kept in Settings and grows by one per decline, and the
            // telemetry event carries the new total.
            Settings.Authentication.DeclinedLoginCount++;
            TelemetryReporting.ReportEvent(new DeclinedLoginEvent(Settings.Authentication.DeclinedLoginCount));
            GoBackToLandingPage();
        }

        /// <summary>
        /// A session without an active pregnancy has no history yet: sign in, or add the pregnancy.
        /// </summary>
        private async void FullHistory()
        {
            var pregnancy = Settings.KickData.ActivePregnancies.FirstOrDefault(p => p.PregnancyId == _kickSession.PregnancyId);

            if (pregnancy != null)
            {
                await _navigationService.NavigateAsync("PregnancyKickSessionHistoryPage", new PregnancyKickSessionHistoryPageViewModel.Parameters { PregnancyStats = pregnancy }.GetNavigationParameters());
            }
            else if (!_authService.IsLoggedIn())
            {
                // Only an accept action is passed here, unlike in FinishSession, so DeclineLogin
                // does not run from this path.
                ShowLoginPrompt(() => ShowAuthenticationDialog(_kickSession));
            }
            else
            {
                // If signed in but no active pregnancy matches, this session is handed to
                // EditPregnancyPage.
                await _navigationService.NavigateAsync("EditPregnancyPage", new EditPregnancyPageViewModel.Parameters { KickSession = _kickSession }.GetNavigationParameters());
            }
        }

        public class Parameters : DraletoNavigationParameters<Parameters>
        {
            public Parameters() { }

            public Parameters(INavigationParameters parameters) : base(parameters) { }

            /// <summary>
            /// Set by the page that navigates here; Initialize reads only this value.
            /// </summary>
            public KickSessionDto KickSession { get; set; }
        }
    }
}
