/*
 * Accepts a string that is blank or that MailAddress parses without throwing; the failure message
 * is translated once, at construction.
 */
using DRALETO.Mobile.Services;
using System;
using System.Net.Mail;

namespace DRALETO.Mobile.Validation.Rules
{
	public class EmailValidation : IValidationRule<string>
	{

		private TranslationService _translationService;

		public EmailValidation(TranslationService translationService)
		{
			_translationService = translationService;
			ValidationMessage = _translationService.Translate("InvalidFormat");
		}

		public string ValidationMessage
		{
			get;
			set;
		}

		public bool Check(string value)
		{

			try
			{
				// Blank input is never parsed, so it passes.
				if (!String.IsNullOrWhiteSpace(value))
				{
					MailAddress email = new MailAddress(value);
				}
				return true;
			}
			catch (Exception ex)
			{
				// Any exception from the MailAddress constructor, such as a format error, marks
				// the value invalid.
				return false;
			}
		}
	}
}
