using DRALETO.DTO.DatabaseDtos;
using DRALETO.Mobile.Services;
using Prism.Mvvm;
using Xamarin.CommunityToolkit.UI.Views;

namespace DRALETO.Mobile.ViewModels
{
    /// <summary>
    /// One onboarding question of the contact form: its text, whether it must be answered, and
    /// the page's layout state so its field is disabled while the page loads or saves.
    /// </summary>
    public abstract class BaseOnboardingQuestionViewModel : BindableBase
    {
        protected readonly OnboardingQuestionDto _onboardingQuestionDto;
        protected readonly TranslationService _translationService;
        private LayoutState _currentState;

        protected BaseOnboardingQuestionViewModel(OnboardingQuestionDto onboardingQuestionDto, TranslationService translationService)
        {
            _onboardingQuestionDto = onboardingQuestionDto;
            _translationService = translationService;
        }

        public bool Required => _onboardingQuestionDto.IsRequired;

        public string Question => _onboardingQuestionDto.Text;

        public LayoutState CurrentState
        {
            get { return _currentState; }
            set { SetProperty(ref _currentState, value); }
        }

        public abstract OnboardingQuestionResponseDto GetResponseDto();

        public abstract bool Validate();
    }
}
