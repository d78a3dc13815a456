/*
 * Fails on null or on any value whose text form is empty or whitespace, using one translated
 * message set at construction.
 */
using DRALETO.Mobile.Services;

namespace DRALETO.Mobile.Validation.Rules
{
    /// <summary>
    /// Non empty string validation
    /// </summary>
    public class IsRequiredValidation<T> : IValidationRule<T>
    {
        TranslationService _translationService;

        public IsRequiredValidation(TranslationService translationService)
        {
            _translationService = translationService;
            ValidationMessage = _translationService.Translate("FieldIsRequired");
        }

        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            if(value is null)
            {
                return false;
            }
            // Values that are not strings are tested through ToString, so a number like 0 passes,
            // while a string of spaces fails.
            return !string.IsNullOrWhiteSpace(value.ToString());
        }
    }
}
