/*
 * Lists the languages from CultureInfoService for the user to pick one. Each pick translates the
 * continue button into that language and updates CanContinue. Continuing stores the language and
 * opens the EULA page.
 */
using DRALETO.Mobile.Services;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;
using System.Collections.Generic;

namespace DRALETO.Mobile.ViewModels
{
    /// <summary>
    /// First page of the first run. The continue button reads in the chosen language, and
    /// continuing makes that language the app's language.
    /// </summary>
    public class LanguageSelectionPageViewModel : DraletoPageViewModel
    {
        private readonly CultureInfoService _cultureInfoService;
        private LanguageInfo _selectedLanguage;
        private string _nextButtonText;

        public IList<LanguageInfo> Languages { get; }

        public LanguageInfo SelectedLanguage
        {
            get { return _selectedLanguage; }
            set
            {
                // Only a real change updates CanContinue and the button text. The text is "Next"
                // translated into the picked language itself, and clearing the pick clears the
                // text.
                if (SetProperty(ref _selectedLanguage, value))
                {
                    RaisePropertyChanged(nameof(CanContinue));
                    NextButtonText = value == null ? null : _translationService.Translate("Next", value.LanguageName);
                }
            }
        }

        public string NextButtonText
        {
            get { return _nextButtonText; }
            set { SetProperty(ref _nextButtonText, value); }
        }

        public bool CanContinue => SelectedLanguage != null;

        public DelegateCommand ContinueCommand => new DelegateCommand(Continue);

        public LanguageSelectionPageViewModel(INavigationService navigationService, IDialogService dialogService, AuthService authService, TranslationService translationService, PregnancyService pregnancyService, CultureInfoService cultureInfoService) : base(navigationService, dialogService, authService, translationService, pregnancyService)
        {
            _cultureInfoService = cultureInfoService;
            // The language list is read once, when the page model is built.
            Languages = cultureInfoService.GetLanguages();
        }

        private async void Continue()
        {
            // Continue can be invoked while nothing is picked, so it returns here.
            if (SelectedLanguage == null)
            {
                return;
            }

            // The language is set before navigating, so the EULA page is created after the change.
            _cultureInfoService.SetLanguage(SelectedLanguage);

            await _navigationService.NavigateAsync("EulaPage");
        }
    }
}
