/*
 * Validates three password fields and, when all pass, sends the new password and its confirmation
 * to UserService.ChangePassword while the page shows its saving state. The constructor attaches
 * the rules: every field is required, the new password must pass the strength rule, and the
 * confirmation must match NewPassword. Submit reports the outcome through ShowMessage, and only
 * the success message carries a callback, which navigates back.
 */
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
    /// Sets a new password for the signed-in account. The current password is asked for but only
    /// the new one and its confirmation go to the server.
    /// </summary>
    public class ChangePasswordPageViewModel : DraletoPageViewModel
    {
        private readonly UserService _userService;

        public ValidatableObject<string> Password { get; } = new ValidatableObject<string>("Password");

        public ValidatableObject<string> NewPassword { get; } = new ValidatableObject<string>("NewPassword");

        public ValidatableObject<string> ConfirmPassword { get; } = new ValidatableObject<string>("ConfirmPassword");

        public DelegateCommand SubmitCommand => new DelegateCommand(Submit);

        public ChangePasswordPageViewModel(INavigationService navigationService, IDialogService dialogService, AuthService authService, TranslationService translationService, PregnancyService pregnancyService, UserService userService) : base(navigationService, dialogService, authService, translationService, pregnancyService)
        {
            _userService = userService;
            Password.AddValidation(new IsRequiredValidation<string>(translationService));
            NewPassword.AddValidation(new IsRequiredValidation<string>(translationService));
            NewPassword.AddValidation(new PasswordStrengthValidation(translationService));
            ConfirmPassword.AddValidation(new IsRequiredValidation<string>(translationService));
            // PasswordMatchValidation is given the NewPassword object, which ties the
            // confirmation's rule to that field.
            ConfirmPassword.AddValidation(new PasswordMatchValidation(translationService, NewPassword));
            // The page starts in LayoutState.None, and Submit switches to Saving only around the
            // server call.
            CurrentState = LayoutState.None;
        }

        /// <summary>
        /// On success the page closes once the message is dismissed.
        /// </summary>
        private async void Submit()
        {
            // Password and NewPassword are validated into locals before the condition, so all
            // three fields run their rules and show their messages even when one fails. Calling
            // them inside the && would short-circuit and skip later fields.
            var isValidPassword = Password.Validate();
            var isValidNewPassword = NewPassword.Validate();
            if (!(ConfirmPassword.Validate() && isValidPassword && isValidNewPassword))
            {
                return;
            }

            // Saving covers only the awaited call, and the state returns to None before either
            // message, whatever the result.
            CurrentState = LayoutState.Saving;
            var result = await _userService.ChangePassword(NewPassword.Value, ConfirmPassword.Value);
            CurrentState = LayoutState.None;
            if (result.WasSuccessful)
            {
                ShowMessage(_translationService.Translate("Success"), _translationService.Translate("PasswordChanged"), null, async () => await _navigationService.GoBackAsync());
            }
            else
            {
                // On failure the server's own message text appears under the translated error
                // title, and the page stays open for another try.
                ShowMessage(_translationService.Translate("ErrorTitle"), result.Message);
            }
        }
    }
}
