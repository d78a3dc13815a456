/*
 * Passes any value not equal to the one fixed at construction.
 */
using DRALETO.Mobile.Services;

namespace DRALETO.Mobile.Validation.Rules
{
    public class IsNotValueValidation<T> : IValidationRule<T>
    {
        T _value;

        public IsNotValueValidation(TranslationService translationService, T value)
        {
            _value = value;
            ValidationMessage = translationService.Translate("InvalidValue");
        }

        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            // For a reference type T, a null value throws here because Equals is called on it.
            return !value.Equals(_value);
        }
    }
}
