/*
 * Validates user name, password and confirmation, then creates the account through AuthService. On
 * success it hands off to LoginSuccess with the kick session and success action from the
 * navigation parameters. Provider sign-up goes through BaseAuthenticationPage, whose callback
 * forwards the provider to the SocialAction of those same parameters. Initialize must have run
 * before either path, since both read _parameters.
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
    /// Creates an e-mail account, which signs the user in, or signs up through a provider. The
    /// user name is the e-mail address.
    /// </summary>
    public class CreateAccountPageViewModel : DraletoPageViewModel, IInitialize
    {
        /// <summary>
        /// Filled by Initialize and null until then.
        /// </summary>
        private AuthenticationLandingPageViewModel.Parameters _parameters;

        public ValidatableObject<string> UserName { get; } = new ValidatableObject<string>("UserName");

        public ValidatableObject<string> Password { get; } = new ValidatableObject<string>("Password");

        public ValidatableObject<string> ConfirmPassword { get; } = new ValidatableObject<string>("ConfirmPassword");

        public BaseAuthenticationPageViewModel BaseAuthenticationPage { get; }

        public DelegateCommand SubmitCommand => new DelegateCommand(Submit);

        public CreateAccountPageViewModel(INavigationService navigationService, IDialogService dialogService, AuthService authService, TranslationService translationService, PregnancyService pregnancyService, KickSessionService kickSessionService) : base(navigationService, dialogService, authService, translationService, pregnancyService, kickSessionService)
        {
            UserName.AddValidation(new IsRequiredValidation<string>(translationService));
            // The address must be present and must pass the e-mail rule.
            UserName.AddValidation(new EmailValidation(translationService));
            Password.AddValidation(new IsRequiredValidation<string>(translationService));
            Password.AddValidation(new PasswordStrengthValidation(translationService));
            ConfirmPassword.AddValidation(new IsRequiredValidation<string>(translationService));
            // The confirmation must match Password, the field created just above.
            ConfirmPassword.AddValidation(new PasswordMatchValidation(translationService, Password));
            // The lambda reads _parameters when a provider is chosen, not now. That lets the
            // constructor run before Initialize has set it.
            BaseAuthenticationPage = new BaseAuthenticationPageViewModel(provider => _parameters.SocialAction(provider));
            CurrentState = LayoutState.None;
        }

        public void Initialize(INavigationParameters parameters)
        {
            _parameters = new AuthenticationLandingPageViewModel.Parameters(parameters);
        }

        /// <summary>
        /// Every field is checked so every message shows at once.
        /// </summary>
        private async void Submit()
        {
            var isValidUserName = UserName.Validate();
            var isValidPassword = Password.Validate();
            if (!(ConfirmPassword.Validate() && isValidUserName && isValidPassword))
            {
                return;
            }

            // The state is reset only on the failure branch; on success it stays Loading and
            // LoginSuccess takes over.
            CurrentState = LayoutState.Loading;
            // The confirmation is sent along with the password.
            var result = await _authService.CreateAccount(UserName.Value, Password.Value, ConfirmPassword.Value);
            if (result.WasSuccessful)
            {
                // UserName.Value, the e-mail address, is passed on together with the session and
                // action that came with the navigation.
                await LoginSuccess(_parameters.KickSession, _parameters.SuccessAction, UserName.Value);
            }
            else
            {
                CurrentState = LayoutState.None;
                // The state returns to None so the form can be used again, and the server's
                // message is shown as it is.
                ShowMessage(_translationService.Translate("ErrorTitle"), result.Message);
            }
        }
    }
}
