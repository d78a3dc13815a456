/*
 * Does the same round trip as the dialog variant, but for Prism navigation parameters: each public
 * property of T becomes an entry keyed by its name.
 */
using Prism.Navigation;
using System.Reflection;

namespace DRALETO.Mobile.Application
{
    public abstract class DraletoNavigationParameters<T>
	{
        public DraletoNavigationParameters() { }

        public DraletoNavigationParameters(INavigationParameters parameters)
        {
            var properties = typeof(T).GetProperties();
            foreach (var property in properties)
            {
                property.SetValue(this, parameters[property.Name]);
            }
        }

        public INavigationParameters GetNavigationParameters()
        {
            var parameters = new NavigationParameters();
            var properties = typeof(T).GetProperties();
            foreach (var property in properties)
            {
                // For example, a subclass with a Title property holding "Home" yields an entry
                // "Title" mapped to "Home".
                parameters.Add(property.Name, property.GetValue(this));
            }
            return parameters;
        }
    }
}
