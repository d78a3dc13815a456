/*
 * Passes when the checked text equals the current value of another validatable field, read at each
 * check rather than at construction.
 */
using DRALETO.Mobile.Services;

namespace DRALETO.Mobile.Validation.Rules
{
    public class PasswordMatchValidation : IValidationRule<string>
    {
        private readonly TranslationService _translationService;
        ValidatableObject<string> _matchObject;

        public PasswordMatchValidation(TranslationService translationService, ValidatableObject<string> matchObject)
        {
            _translationService = translationService;
            _matchObject = matchObject;
            ValidationMessage = _translationService.Translate("PasswordMatch");
        }

        public string ValidationMessage { get; set; }

        public bool Check(string value)
        {
            // Ordinal string equality: case matters, and two nulls count as a match.
            return _matchObject.Value == value;
        }
    }
}
