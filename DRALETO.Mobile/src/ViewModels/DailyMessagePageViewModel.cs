/*
 * Receives a DailyMessage through the dialog parameters, copies its texts to bindable properties,
 * and records through UserDailyMessageHistoryRepository that this user saw it. RunAction closes
 * the dialog, then picks a single action from the message's flags or DailyMessageType. The checks
 * run in a fixed order and fall back to opening LearnMoreUrl.
 */
using DRALETO.Mobile.Database.Constants;
using DRALETO.Mobile.Database.Extensions;
using DRALETO.Mobile.Database.Objects;
using DRALETO.Mobile.Database.Repositories;
using DRALETO.Mobile.Services;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;
using System.Linq;

namespace DRALETO.Mobile.ViewModels
{
    /// <summary>
    /// Dialog with the daily tip from the home page. Opening it marks the tip shown for the user;
    /// its button closes the dialog and shares the app, rates it, or opens the baby saves, the
    /// donation page, the FAQ or the tip's link.
    /// </summary>
    public class DailyMessagePageViewModel : DraletoDialogPageViewModel
    {
        private readonly SocialService _socialService;
        private readonly AppStoreService _appStoreService;
        private readonly WebsiteService _websiteService;
        private readonly UserDailyMessageHistoryRepository _userDailyMessageHistoryRepo;

        private DailyMessage _dailyMessage;
        private string _title;
        private string _imageUrl;
        private string _message;
        private string _actionText;

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        public string ImageUrl
        {
            get { return _imageUrl; }
            set { SetProperty(ref _imageUrl, value); }
        }

        public string Message
        {
            get { return _message; }
            set { SetProperty(ref _message, value); }
        }

        public string ActionText
        {
            get { return _actionText; }
            set { SetProperty(ref _actionText, value); }
        }

        /// <summary>
        /// This value is derived from ActionText, so its setter raises no change for it.
        /// OnDialogOpened raises the change by hand after setting ActionText.
        /// </summary>
        public bool HasAction => !string.IsNullOrEmpty(ActionText);

        public DelegateCommand ActionCommand => new DelegateCommand(RunAction);

        public DelegateCommand CloseCommand => new DelegateCommand(() => Close());

        public DailyMessagePageViewModel(INavigationService navigationService, IDialogService dialogService, AuthService authService, TranslationService translationService, PregnancyService pregnancyService,
            SocialService socialService, AppStoreService appStoreService, WebsiteService websiteService, UserDailyMessageHistoryRepository userDailyMessageHistoryRepo)
            : base(navigationService, dialogService, authService, translationService, pregnancyService)
        {
            _socialService = socialService;
            _appStoreService = appStoreService;
            _websiteService = websiteService;
            _userDailyMessageHistoryRepo = userDailyMessageHistoryRepo;
        }

        public override async void OnDialogOpened(IDialogParameters parameters)
        {
            // A missing or differently typed parameter leaves _dailyMessage null, and the bound
            // texts then all become null.
            _dailyMessage = parameters["DailyMessage"] as DailyMessage;
            Title = _dailyMessage?.Title;
            ImageUrl = _dailyMessage?.ImageUrl;
            Message = _dailyMessage?.Message;
            ActionText = _dailyMessage?.ActionText;
            RaisePropertyChanged(nameof(HasAction));

            // A signed-out user has no id. History is then looked up under 0, while
            // SetMessageShown receives the null id itself.
            var userId = _authService.GetCurrentUserId();
            // The existing history entry for this message is matched by order number and passed to
            // SetMessageShown, or null when there is none.
            var history = (await _userDailyMessageHistoryRepo.GetUserDailyMessageHistories(userId ?? 0)).FirstOrDefault(h => h.DailyMessageOrderNumber == _dailyMessage?.OrderNumber);
            _userDailyMessageHistoryRepo.SetMessageShown(userId, _dailyMessage?.GetDto(), history);
        }

        private async void RunAction()
        {
            // The dialog is closed before the chosen action runs, on every branch.
            Close();
            var type = _dailyMessage.DailyMessageType;
            // The first matching branch wins. Example: a message with IsRateApp set and type FAQ
            // rates the app rather than opening the FAQ.
            if (_dailyMessage.IsSocialShare || type == DailyMessageTypes.Share)
            {
                _socialService.ShareApp();
            }
            else if (_dailyMessage.IsRateApp || type == DailyMessageTypes.Rate)
            {
                _appStoreService.ShowStoreReview();
            }
            else if (_dailyMessage.IsOpenBabySaves || type == DailyMessageTypes.BabySave)
            {
                _websiteService.OpenBabySaves();
            }
            else if (type == DailyMessageTypes.Donate)
            {
                _websiteService.OpenDonate();
            }
            else if (type == DailyMessageTypes.FAQ)
            {
                await _navigationService.NavigateAsync("FaqPage");
            }
            else
            {
                // Any other type, including an unrecognised value, opens the message's
                // LearnMoreUrl.
                _websiteService.OpenLink(_dailyMessage.LearnMoreUrl);
            }
        }
    }
}
