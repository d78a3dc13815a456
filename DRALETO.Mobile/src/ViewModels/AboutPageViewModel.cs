using DRALETO.Mobile.Config;
using DRALETO.Mobile.Services;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;

namespace DRALETO.Mobile.ViewModels
{
    /// <summary>
    /// What the app is, its version and build, and the web API it talks to. Tapping the version
    /// turns the developer options on and opens them.
    /// </summary>
    public class AboutPageViewModel : DraletoPageViewModel
    {
        private readonly SettingsService _settingsService;
        private readonly WebsiteService _websiteService;

        public string Version => $"{_settingsService.GetAppVersion()} ({_settingsService.GetAppBuild()})";

        public string UrlEndpoint => Configuration.CurrentConfiguration.BaseApiUrl;

        public DelegateCommand VisitWebsiteCommand => new DelegateCommand(_websiteService.OpenWebsite);

        public DelegateCommand DevOptionsCommand => new DelegateCommand(async () =>
        {
            _settingsService.EnableDevOptions();
            await _navigationService.NavigateAsync("DevOptionsPage");
        });

        public AboutPageViewModel(INavigationService navigationService, IDialogService dialogService, AuthService authService, TranslationService translationService, PregnancyService pregnancyService, SettingsService settingsService, WebsiteService websiteService) : base(navigationService, dialogService, authService, translationService, pregnancyService)
        {
            _settingsService = settingsService;
            _websiteService = websiteService;
        }
    }
}
