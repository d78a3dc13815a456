/*
 * Checks an int against an inclusive minimum and maximum; each failure rewrites the translated
 * message, so it describes the latest failed check.
 */
using DRALETO.Mobile.Services;

namespace DRALETO.Mobile.Validation.Rules
{
	public class IntegerRangeValidation : IValidationRule<int>
	{
		private int _minValue;
		private int _maxValue;

		/// <summary>
		/// Stays null until a check fails, and keeps the last failure text after later passing
		/// checks.
		/// </summary>
		private string _validationMessage;

		public string ValidationMessage
		{
			get { return _validationMessage; }
			set { _validationMessage = value; }
		}

		private TranslationService _translationService;

		public IntegerRangeValidation(int minValue, int maxValue, TranslationService translationService)
		{
			_minValue = minValue;
			_maxValue = maxValue;
			_translationService = translationService;
		}

		public bool Check(int value)
		{
			if (value < _minValue)
			{
				// Formats with one below the minimum: with a range of 1 to 10, value 0 fills the
				// template with 0. If the minimum is int.MinValue this branch cannot run, so the
				// subtraction never wraps.
				ValidationMessage = string.Format(_translationService.Translate("LessThanError"), _minValue - 1);
				return false;
			}

			if (value > _maxValue)
			{
				// Formats with one above the maximum: with a range of 1 to 10, value 11 fills the
				// template with 11.
				ValidationMessage = string.Format(_translationService.Translate("GreaterThanError"), _maxValue + 1);
				return false;
			}

			return true;
		}
	}
}
