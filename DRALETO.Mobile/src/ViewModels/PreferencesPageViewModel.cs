/*
 * Shows the language list and, for a signed-in user, two opt-in switches loaded from the server.
 * Changing the language applies it, saves the settings and rebuilds the navigation stack on this
 * page. Changing an opt-in saves the settings, and research also switches analytics. Saving only
 * happens once InitializeAsync has loaded the user's demographics.
 */
using DRALETO.DTO.DatabaseDtos;
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Services;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.UI.Views;

namespace DRALETO.Mobile.ViewModels
{
    /// <summary>
    /// The app's language and, for a signed-in user, the research and e-mail opt-ins, which are
    /// kept with the user's settings on the server. Each change is applied at once.
    /// </summary>
    public class PreferencesPageViewModel : DraletoPageViewModel, IInitializeAsync
    {
        private readonly CultureInfoService _cultureInfoService;
        private readonly UserService _userService;
        private readonly TelemetryService _telemetryService;
        private readonly WebsiteService _websiteService;
        /// <summary>
        /// Stays null when nobody is signed in or the load failed, and SaveUserSettings then does
        /// nothing, so changes are local only.
        /// </summary>
        private UserDemographicsDto _demographics;
        private LanguageInfo _language;
        private bool _researchOptIn;
        private bool _emailOptIn;

        public IList<LanguageInfo> Languages { get; }

        public LanguageInfo Language
        {
            get => _language;
            set
            {
                // A null pick is ignored, and SetProperty returns false for an unchanged value, so
                // reselecting the current language does not reload the app.
                if (value != null && SetProperty(ref _language, value))
                {
                    ChangeLanguage();
                }
            }
        }

        public bool IsLoggedIn => _authService.IsLoggedIn();

        /// <summary>
        /// Also turns the app's analytics on or off.
        /// </summary>
        public bool ResearchOptIn
        {
            get => _researchOptIn;
            set
            {
                // An unchanged value stops here, so analytics is not toggled and nothing is saved
                // twice.
                if (!SetProperty(ref _researchOptIn, value))
                {
                    return;
                }
                if (value)
                {
                    _telemetryService.EnableTrackiing();
                }
                else
                {
                    _telemetryService.DisableTracking();
                }
                // Analytics is switched before the save and is not switched back if the save
                // fails.
                SaveUserSettings();
            }
        }

        public bool EmailOptIn
        {
            get => _emailOptIn;
            set
            {
                if (SetProperty(ref _emailOptIn, value))
                {
                    SaveUserSettings();
                }
            }
        }

        public DelegateCommand PrivacyPolicyCommand => new DelegateCommand(_websiteService.OpenPrivacyPolicy);

        public PreferencesPageViewModel(INavigationService navigationService, IDialogService dialogService, AuthService authService, TranslationService translationService, PregnancyService pregnancyService,
            CultureInfoService cultureInfoService, UserService userService, TelemetryService telemetryService, WebsiteService websiteService)
            : base(navigationService, dialogService, authService, translationService, pregnancyService)
        {
            _cultureInfoService = cultureInfoService;
            _userService = userService;
            _telemetryService = telemetryService;
            _websiteService = websiteService;
            Languages = cultureInfoService.GetLanguages();
            // Assigned to the field rather than the property so that building the page does not
            // run ChangeLanguage.
            _language = cultureInfoService.GetCurrentLanguage();
        }

        /// <summary>
        /// The opt-ins are read from the user's settings on the server; without them the page
        /// shows its error state.
        /// </summary>
        public async Task InitializeAsync(INavigationParameters parameters)
        {
            if (IsLoggedIn)
            {
                _demographics = await _userService.GetDemographicsPost();
                // A missing answer or missing settings leaves both opt-ins false and shows Error.
                if (_demographics?.UserSettings == null)
                {
                    CurrentState = LayoutState.Error;
                    return;
                }

                // Writes the backing fields with the property names so the view updates without
                // running the setters, which would toggle analytics and save the same values back.
                // A null ResearchOptIn counts as off.
                SetProperty(ref _researchOptIn, _demographics.UserSettings.ResearchOptIn == true, nameof(ResearchOptIn));
                SetProperty(ref _emailOptIn, _demographics.UserSettings.EmailOptIn, nameof(EmailOptIn));
            }

            // When nobody is signed in, this is reached directly with both opt-ins false.
            CurrentState = LayoutState.Success;
        }

        /// <summary>
        /// Pages take their texts and direction when they are built, so the app is shown again
        /// from this page in the new language.
        /// </summary>
        private async void ChangeLanguage()
        {
            _cultureInfoService.SetLanguage(Language);
            _telemetryService.LanguageChangeFromPerferences();
            // SaveUserSettings is async void, so the navigation below starts without waiting for
            // the save to finish.
            SaveUserSettings();

            // The absolute address replaces the whole stack, so every page is built again in the
            // new language.
            await _navigationService.NavigateAsync("DraletoApp:///DraletoMasterDetailPage/DraletoNavigationPage/PreferencesPage");
        }

        private async void SaveUserSettings()
        {
            if (_demographics == null)
            {
                return;
            }

            // The whole settings object is replaced with the current values, so one change saves
            // all three settings at once.
            _demographics.UserSettings = new UserSettingsDto { UserId = _demographics.UserId, Language = Settings.Language, EmailOptIn = EmailOptIn, ResearchOptIn = ResearchOptIn };
            var result = await _userService.SaveUserDemographics(_demographics);
            if (!result.WasSuccessful)
            {
                // The switch keeps its new value on screen even though the server refused it.
                ShowMessage(_translationService.Translate("ErrorTitle"), result.Message);
            }
        }
    }
}
