/*
 * Accepts today or any later date, comparing dates only, and sets a translated message when the
 * date lies in the past.
 */
using DRALETO.Mobile.Services;
using System;
using Xamarin.Essentials;

namespace DRALETO.Mobile.Validation.Rules
{
    public class IsUpcomingDateValidation : IValidationRule<DateTime>
    {
        TranslationService _translationService;

        public IsUpcomingDateValidation(TranslationService translationService)
        {
            _translationService = translationService;
        }

        public string ValidationMessage { get; set; }

        /// <summary>
        /// The extra parameters are ignored; this overload just forwards to the single-argument
        /// check.
        /// </summary>
        public bool Check(DateTime value, params object[] parameters)
        {
            return Check(value);
        }

        public bool Check(DateTime value)
        {
            // Today itself passes; only earlier dates fail.
            if (value.Date < DateTime.Today)
            {
                ValidationMessage = _translationService.Translate("MustBeUpcomingDate");
                return false;
            }

            return true;
        }
    }
}
