/*
 * Runs the home page's checks on every arrival. A version check can send the app to the retired
 * page and stop there. Otherwise it loads the pregnancy flag and the daily tip, shows content, and
 * then shows at most one version dialog followed by at most one prompt, taken in a fixed order of
 * priority. Commands start a count, reopen the how-to, open the tip as a dialog and ask to finish
 * a due pregnancy, and they share the same pregnancy service and Settings state.
 */
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Database.Objects;
using DRALETO.Mobile.Database.Repositories;
using DRALETO.Mobile.Services;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.UI.Views;

namespace DRALETO.Mobile.ViewModels
{
    /// <summary>
    /// The home page. Each visit checks the app version, shows what is new once per version and
    /// the how-to until it has been seen, then offers what is due: finishing a pregnancy past its
    /// due date, setting reminders and rating the app. It shows the daily tip for today.
    /// </summary>
    public class LandingPageViewModel : DraletoPageViewModel, INavigatedAware
    {
        private readonly VersioningService _versioningService;
        private readonly VersionTrackingService _versionTrackingService;
        private readonly NotificationService _notificationService;
        private readonly AppStoreService _appStoreService;
        private readonly DailyMessageRepository _dailyMessageRepository;

        private bool _hasActivePregnancy;
        private DailyMessage _dailyMessage;

        public bool HasActivePregnancy
        {
            get { return _hasActivePregnancy; }
            set { SetProperty(ref _hasActivePregnancy, value); }
        }

        public DailyMessage DailyMessage
        {
            get { return _dailyMessage; }
            set { SetProperty(ref _dailyMessage, value); }
        }

        public DelegateCommand NavigateToKicksCommand => new DelegateCommand(NavigateToKicks);

        public DelegateCommand NavigateToHowToCommand => new DelegateCommand(() => ShowHowTo(false));

        /// <summary>
        /// The current tip is handed to the dialog under the "DailyMessage" key.
        /// </summary>
        public DelegateCommand DailyMessageCommand => new DelegateCommand(() => ShowDialog("DailyMessagePage", new DialogParameters { { "DailyMessage", DailyMessage } }));

        public DelegateCommand ShowFinishPregnancyDialogCommand => new DelegateCommand(ShowFinishPregnancyDialog);

        public LandingPageViewModel(INavigationService navigationService, IDialogService dialogService, AuthService authService, TranslationService translationService, PregnancyService pregnancyService,
            VersioningService versioningService, VersionTrackingService versionTrackingService, NotificationService notificationService, AppStoreService appStoreService, DailyMessageRepository dailyMessageRepository)
            : base(navigationService, dialogService, authService, translationService, pregnancyService)
        {
            _versioningService = versioningService;
            _versionTrackingService = versionTrackingService;
            _notificationService = notificationService;
            _appStoreService = appStoreService;
            _dailyMessageRepository = dailyMessageRepository;
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            // The result is compared only with 3, which leads to the retired page, and with 2,
            // which shows the update dialog. Any other value shows neither.
            var supported = await _versioningService.CheckSupported();
            if (supported == 3)
            {
                // The absolute URI replaces the whole stack, and returning skips the rest of the
                // checks.
                await _navigationService.NavigateAsync("DraletoApp:///RetiredAppPage");
                return;
            }

            HasActivePregnancy = _pregnancyService.HasActivePregnancy();
            DailyMessage = await GetDailyMessage();
            // Content is shown before any dialog opens, so dialogs appear over a loaded page.
            CurrentState = LayoutState.None;

            // When an update is available, CheckFirstLoadOfVersion is not called on this visit.
            if (supported == 2)
            {
                ShowDialog("UpdateAvailableDialogPage");
            }
            else if (_versioningService.CheckFirstLoadOfVersion())
            {
                await _navigationService.NavigateAsync(_versioningService.GetUpdateDialog(), useModalNavigation: true);
            }

            // This chain shows one prompt per visit, in order: how-to, finish pregnancy,
            // reminders, review. Later checks are not even awaited once an earlier one is true;
            // for example, a pending how-to leaves a due pregnancy for a later visit.
            if (_versionTrackingService.NeedsToShowHowTo())
            {
                ShowHowTo(true);
            }
            else if (await _pregnancyService.ShouldFinishPregnancy())
            {
                // The prompt is recorded as shown before the dialog opens.
                _pregnancyService.ShowedFinishPregnancy();
                ShowFinishPregnancyDialog();
            }
            else if (await _notificationService.AskAboutReminders(_authService.IsLoggedIn() ? Settings.Authentication.CurrentUserId : (int?)null))
            {
                _notificationService.ShowedAskAboutReminders();
                // Accepting opens the reminder list; the "MaybeLater" button only closes the
                // prompt.
                ShowPrompt(_translationService.Translate("Remember"), _translationService.Translate("AddNewReminderMessage"), _translationService.Translate("AddReminder"), _translationService.Translate("MaybeLater"),
                    async () => await _navigationService.NavigateAsync("ReminderListPage"));
            }
            else if (await _appStoreService.ShouldPromptForReview())
            {
                _appStoreService.PromptStoreReview();
            }
        }

        /// <summary>
        /// Today's tip: one set for today's date, else one set for this many days before the due
        /// date of the first active pregnancy, else any.
        /// </summary>
        private async Task<DailyMessage> GetDailyMessage()
        {
            // Each lookup runs only when the one before it returned null. For example, with no tip
            // set for today and an active pregnancy, the due-date lookup runs, and if that also
            // finds nothing, a random tip is used. With no active pregnancy the due-date lookup is
            // skipped.
            var language = Settings.Language;
            var pregnancy = Settings.KickData.ActivePregnancies.FirstOrDefault();

            return await _dailyMessageRepository.GetDailyMessageForDate(language, DateTime.Today)
                ?? (pregnancy == null ? null : await _dailyMessageRepository.GetDailyMessageForDueDate(language, DateTime.Today, pregnancy.DueDateUtc))
                ?? await _dailyMessageRepository.GetRandomDailyMessage(language);
        }

        private async void ShowHowTo(bool isInitialLoad)
        {
            var parameters = new HowToPageViewModel.Parameters { IsInitialLoad = isInitialLoad };
            // The third argument opens the how-to modally, over this page.
            await _navigationService.NavigateAsync("HowToPage", parameters.GetNavigationParameters(), true);
        }

        /// <summary>
        /// An unfinished count is offered first. One active pregnancy goes straight to counting,
        /// several ask which one first, and none asks how many babies to count for.
        /// </summary>
        private async void NavigateToKicks()
        {
            // Active pregnancies are fetched even when an unfinished session makes them unused.
            var pregnancies = await _pregnancyService.GetActivePregnancies();

            // An unfinished count takes precedence over any pregnancy choice.
            if (Settings.KickData.CurrentKickSession != null)
            {
                await _navigationService.NavigateAsync("PreviousKickSessionDialog");
            }
            else if (pregnancies.Count == 1)
            {
                // With one active pregnancy, its id goes to the count page.
                await _navigationService.NavigateAsync("CountPage", new CountPageViewModel.Parameters { PregnancyId = pregnancies[0].PregnancyId }.GetNavigationParameters());
            }
            else if (pregnancies.Count > 1)
            {
                // IsKickHistory is false because the picker here leads to counting.
                ShowDialog("SelectPregnancyPage", new SelectPregnancyPageViewModel.Parameters { PregnancyStats = pregnancies, IsKickHistory = false }.GetDialogParameters());
            }
            else
            {
                // With no active pregnancy, the user first chooses how many babies to count for.
                await _navigationService.NavigateAsync("NumberOfBabiesPage");
            }
        }

        /// <summary>
        /// Asks to finish the pregnancy that is due; its page then finishes it, with the
        /// end-of-pregnancy survey when there is one.
        /// </summary>
        private async void ShowFinishPregnancyDialog()
        {
            var pregnancy = await _pregnancyService.GetPregnancyThatNeedFinished(Settings.Authentication.CurrentUserId);
            // With no pregnancy due, the command returns without showing anything.
            if (pregnancy == null)
            {
                return;
            }

            // Accepting opens that pregnancy's info page by its id.
            ShowPrompt(_translationService.Translate("FinishPregnancyQuestion"), _translationService.Translate("FinishPregnancyPrompt"), _translationService.Translate("CompletePregnancy"), _translationService.Translate("MaybeLater"),
                async () => await _navigationService.NavigateAsync("PregnancyInfoPage", new PregnancyInfoPageViewModel.Parameters { PregnancyId = pregnancy.PregnancyId }.GetNavigationParameters()));
        }
    }
}
