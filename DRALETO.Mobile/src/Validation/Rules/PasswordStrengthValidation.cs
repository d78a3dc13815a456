/*
 * Checks a password by length alone; when the check fails, it sets a translated message that
 * callers read from ValidationMessage after Check returns false.
 */
using DRALETO.Mobile.Services;

namespace DRALETO.Mobile.Validation.Rules
{
    public class PasswordStrengthValidation : IValidationRule<string>
    {
        TranslationService _translationService;

        public PasswordStrengthValidation(TranslationService translationService)
        {
            _translationService = translationService;
        }

        public string ValidationMessage { get; set; }

        public bool Check(string value)
        {
            // Passwords of 7 or more characters pass; a null value counts as empty.
            if((value ?? string.Empty).Length < 7)
            {
                // Set only on failure; e.g. "abc" has 3 characters, so it gets this message. A
                // later pass does not clear the message.
                ValidationMessage = _translationService.Translate("PasswordLength");
                return false;
            }

            return true;
        }
    }
}
