/*
 * Rejects times of day that have already passed on the current clock, and sets the translated
 * message only on failure.
 */
using DRALETO.Mobile.Services;
using System;

namespace DRALETO.Mobile.Validation.Rules
{
    public class IsUpcomingTimeValidation : IValidationRule<TimeSpan>
    {
        TranslationService _translationService;

        public IsUpcomingTimeValidation(TranslationService translationService)
        {
            _translationService = translationService;
        }

        public string ValidationMessage { get; set; }

        /// <summary>
        /// The time is checked only when the given date is today; any other day, past or future,
        /// passes.
        /// </summary>
        public bool Check(TimeSpan value, DateTime date)
        {
            if(date.Date == DateTime.Today)
            {
                if(value < DateTime.Now.TimeOfDay)
                {
                    ValidationMessage = _translationService.Translate("MustBeUpcomingTime");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Without a date, the time is always compared with the current time of day, as if the date
        /// were today.
        /// </summary>
        public bool Check(TimeSpan value)
        {
            if (value < DateTime.Now.TimeOfDay)
            {
                ValidationMessage = _translationService.Translate("MustBeUpcomingTime");
                return false;
            }

            return true;
        }
    }
}
