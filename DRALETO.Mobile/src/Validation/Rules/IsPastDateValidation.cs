/*
 * Accepts only dates before today, comparing dates without time of day, and sets the translated
 * message only when a check fails.
 */
using DRALETO.Mobile.Services;
using System;

namespace DRALETO.Mobile.Validation.Rules
{
    public class IsPastDateValidation : IValidationRule<DateTime>
    {
        TranslationService _translationService;

        public IsPastDateValidation(TranslationService translationService)
        {
            _translationService = translationService;
        }

        public string ValidationMessage { get; set; }

        public bool Check(DateTime value)
        {
            // Today itself is rejected: if today is the 10th, the 10th fails and the 9th passes.
            if(value.Date >= DateTime.Today)
            {
                ValidationMessage = _translationService.Translate("MustBePastDate");
                return false;
            }

            return true;
        }
    }
}
