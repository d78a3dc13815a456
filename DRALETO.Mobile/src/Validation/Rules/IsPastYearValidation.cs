/*
 * Parses a year from text and accepts it unless it is later than the current year. Each kind of
 * failure gets its own translated message.
 */
using DRALETO.Mobile.Services;
using System;

namespace DRALETO.Mobile.Validation.Rules
{
    public class IsPastYearValidation : IValidationRule<string>
    {
        TranslationService _translationService;

        public IsPastYearValidation(TranslationService translationService)
        {
            _translationService = translationService;
        }

        public string ValidationMessage { get; set; }

        public bool Check(string value)
        {
            try
            {
                // Null, empty, non-numeric or out-of-range text all throw here and end in the
                // catch as an invalid format. The current year itself passes.
                int year = int.Parse(value);

                if(DateTime.Now.Year < year)
                {
                    ValidationMessage = _translationService.Translate("CannotBeFutureYear");
                    return false;
                }
            }
            catch
            {
                ValidationMessage = _translationService.Translate("InvalidFormat");
                return false;
            }
            

            return true;
        }
    }
}
