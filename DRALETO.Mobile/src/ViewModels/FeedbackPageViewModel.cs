using DRALETO.DTO;
using DRALETO.Mobile.Api;
using DRALETO.Mobile.Services;
using DRALETO.Mobile.Validation;
using DRALETO.Mobile.Validation.Rules;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;
using Xamarin.CommunityToolkit.UI.Views;

namespace DRALETO.Mobile.ViewModels
{
    /// <summary>
    /// Sends the user's feedback to the web API. The form is the page's Success state; an e-mail
    /// address is asked for, optionally, only when nobody is signed in.
    /// </summary>
    public class FeedbackPageViewModel : DraletoPageViewModel
    {
        private readonly PublicApiCalls _publicApiCalls;

        public ValidatableObject<string> Email { get; } = new ValidatableObject<string>("Email");

        public ValidatableObject<string> Feedback { get; } = new ValidatableObject<string>("Feedback");

        public bool IsLoggedIn => _authService.IsLoggedIn();

        public DelegateCommand SubmitCommand => new DelegateCommand(Submit);

        public FeedbackPageViewModel(INavigationService navigationService, IDialogService dialogService, AuthService authService, TranslationService translationService, PregnancyService pregnancyService, PublicApiCalls publicApiCalls)
            : base(navigationService, dialogService, authService, translationService, pregnancyService)
        {
            _publicApiCalls = publicApiCalls;
            Email.AddValidation(new EmailValidation(translationService));
            Feedback.AddValidation(new IsRequiredValidation<string>(translationService));
            CurrentState = LayoutState.Success;
        }

        /// <summary>
        /// On success the app goes home once the message is dismissed; on failure the form keeps
        /// what was entered.
        /// </summary>
        private async void Submit()
        {
            var isValidEmail = IsLoggedIn || Email.Validate();
            if (!(Feedback.Validate() && isValidEmail))
            {
                return;
            }

            CurrentState = LayoutState.Loading;
            var result = await _publicApiCalls.SendFeedback(new FeedbackRequestDto { Email = IsLoggedIn ? null : Email.Value, Feedback = Feedback.Value });
            CurrentState = LayoutState.Success;
            if (result.WasSuccessful)
            {
                ShowMessage(_translationService.Translate("Success"), _translationService.Translate("FeedbackSent"), null, () => GoBackToLandingPage());
            }
            else
            {
                ShowMessage(_translationService.Translate("OhNo"), _translationService.Translate("ErrorMessage"));
            }
        }
    }
}
