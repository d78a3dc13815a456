/*
 * Wraps a bindable value together with a list of rules. Validate runs every rule against the
 * current value and publishes IsValid and the first failing message, while Invalidate sets an
 * error without running any rule. Changing Value does not revalidate, so callers must call
 * Validate themselves.
 */
using Prism.Mvvm;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DRALETO.Mobile.Validation
{
	public class ValidatableObject<T> : BindableBase, INotifyPropertyChanged
	{
		private string _propertyName;
		private IList<IValidationRule<T>> _validations;
		private IList<string> _errors;
		private bool _isValid = true;

		public ValidatableObject(string propertyName = null)
		{
			_propertyName = propertyName;
			_errors = new List<string>();
			_validations = new List<IValidationRule<T>>();
		}

		public ValidatableObject(T value) : this()
		{
			Value = value;
		}

		private T _value;
		public T Value
		{
			get { return _value; }
			set
			{
				SetProperty(ref _value, value);
				// Also raises a change for the name given at construction. With no name the event
				// carries a null name, which binding listeners read as every property changed.
				RaisePropertyChanged(_propertyName);
			}
		}

		public bool IsValid
		{
			get
			{
				return _isValid;
			}
			set
			{
				SetProperty(ref _isValid, value);
			}
		}

		private string _errorMessage;
		public string ErrorMessage
		{
			get { return _errorMessage; }
			set { SetProperty(ref _errorMessage, value); }
		}

		public void AddValidation(IValidationRule<T> rule)
		{
			_validations.Add(rule);
		}

		public bool Validate()
		{
			// Where calls Check, and Select then reads that rule's message, so a rule that sets
			// its message inside Check reports the text for this value.
			_errors = _validations.Where(v => !v.Check(Value))
				.Select(v => v.ValidationMessage).ToList();

			IsValid = !_errors.Any();
			ErrorMessage = _errors.Count > 0 ? _errors.First() : string.Empty;
			return IsValid;
		}
		
		public void Invalidate(string errorMessage)
		{
			IsValid = false;
			ErrorMessage = errorMessage;
		}
	}
}
