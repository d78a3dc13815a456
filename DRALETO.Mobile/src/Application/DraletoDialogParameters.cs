/*
 * Copies the public properties of T into Prism dialog parameters keyed by property name, and
 * copies them back through the constructor.
 */
using Prism.Services.Dialogs;

namespace DRALETO.Mobile.Application
{
    public abstract class DraletoDialogParameters<T>
	{
        public DraletoDialogParameters() { }

        /// <summary>
        /// Reflection sets each property of T on this object, so a subclass must pass itself as T
        /// and every property needs a setter.
        /// </summary>
        public DraletoDialogParameters(IDialogParameters parameters)
        {
            var properties = typeof(T).GetProperties();
            foreach (var property in properties)
            {
                property.SetValue(this, parameters[property.Name]);
            }
        }

        public IDialogParameters GetDialogParameters()
        {
            var parameters = new DialogParameters();
            var properties = typeof(T).GetProperties();
            foreach (var property in properties)
            {
                parameters.Add(property.Name, property.GetValue(this));
            }
            return parameters;
        }
    }
}
