/*
 * Validates the e-mail and password fields, then signs in through AuthService and, on success,
 * hands the waiting kick session, the success action and the e-mail to LoginSuccess. Initialize
 * must run before any command, because sign-in and the provider buttons both read the parameters
 * it stores. A forgotten-password request needs only a valid e-mail and shows the server's reply.
 */
using DRALETO.Mobile.Services;
using DRALETO.Mobile.Validation;
using DRALETO.Mobile.Validation.Rules;
using DRALETO.Mobile.ViewModels.Authentication;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;
using Xamarin.CommunityToolkit.UI.Views;

namespace DRALETO.Mobile.ViewModels
{
    /// <summary>
    /// Signs in with e-mail and password, or through a provider. A successful sign-in saves the kick
    /// session that was waiting for it and runs the success action handed on by the landing page.
    /// </summary>
    public class SignInPageViewModel : DraletoPageViewModel, IInitialize
    {
        /// <summary>
        /// Null until Initialize runs; SignIn and the provider lambda dereference it.
        /// </summary>
        private AuthenticationLandingPageViewModel.Parameters _parameters;

        public ValidatableObject<string> Email { get; } = new ValidatableObject<string>("Email");

        public ValidatableObject<string> Password { get; } = new ValidatableObject<string>("Password");

        public BaseAuthenticationPageViewModel BaseAuthenticationPage { get; }

        public DelegateCommand SignInCommand => new DelegateCommand(SignIn);

        public DelegateCommand ForgotPasswordCommand => new DelegateCommand(ForgotPassword);

        public SignInPageViewModel(INavigationService navigationService, IDialogService dialogService, AuthService authService, TranslationService translationService, PregnancyService pregnancyService, KickSessionService kickSessionService) : base(navigationService, dialogService, authService, translationService, pregnancyService, kickSessionService)
        {
            Email.AddValidation(new IsRequiredValidation<string>(translationService));
            Email.AddValidation(new EmailValidation(translationService));
            Password.AddValidation(new IsRequiredValidation<string>(translationService));
            // The lambda reads _parameters when a provider is chosen, not now, so it picks up the
            // value Initialize stores later.
            BaseAuthenticationPage = new BaseAuthenticationPageViewModel(provider => _parameters.SocialAction(provider));
            CurrentState = LayoutState.None;
        }

        public void Initialize(INavigationParameters parameters)
        {
            _parameters = new AuthenticationLandingPageViewModel.Parameters(parameters);
        }

        /// <summary>
        /// Both fields are checked so both messages show at once.
        /// </summary>
        private async void SignIn()
        {
            // Email is validated into a variable first, because in the && below
            // Password.Validate() always runs; example: with both fields empty, both report
            // required.
            var isValidEmail = Email.Validate();
            if (!(Password.Validate() && isValidEmail))
            {
                return;
            }

            // On success the state is not reset here and stays Loading while LoginSuccess runs.
            CurrentState = LayoutState.Loading;
            var result = await _authService.AuthenticateWithEmailAndPassword(Email.Value, Password.Value);
            if (result.WasSuccessful)
            {
                await LoginSuccess(_parameters.KickSession, _parameters.SuccessAction, Email.Value);
            }
            else
            {
                // A failed sign-in returns the form to None so the user can edit and retry.
                CurrentState = LayoutState.None;
                ShowMessage(_translationService.Translate("ErrorTitle"), result.Message);
            }
        }

        /// <summary>
        /// Shows the server's answer whether or not an account has the address.
        /// </summary>
        private async void ForgotPassword()
        {
            // Only the e-mail is checked, since no password is needed for a reset.
            if (!Email.Validate())
            {
                return;
            }

            CurrentState = LayoutState.Loading;
            var result = await _authService.ForgotPassword(Email.Value);
            // The state is reset before the message whether the request succeeded or not.
            CurrentState = LayoutState.None;
            // The title follows the outcome, while the text is the server's message in both cases.
            ShowMessage(_translationService.Translate(result.WasSuccessful ? "Success" : "ErrorTitle"), result.Message);
        }
    }
}
