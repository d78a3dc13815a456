using DRALETO.Mobile.Services;

namespace DRALETO.Mobile.Validation.Rules
{
	public class IsIntegerValidation : IValidationRule<string>
	{
		public IsIntegerValidation(TranslationService translationService)
		{
			//set the default validation message
			ValidationMessage = translationService.Translate("InvalidNumber");
		}

		public string ValidationMessage
		{
			get; set;
		}

		/// <summary>
		/// Only whole numbers above zero pass. "0", "-3", "2.5", null and values too large for int
		/// all fail.
		/// </summary>
		public bool Check(string value)
		{
			int i = 0;

			// Attempt to parse the input string
			if (!int.TryParse(value, out i))
			{
				return false;
			}

			return i > 0;
		}
	}
}
