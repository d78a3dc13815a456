// Stand-in for Prism.Core and Prism.Forms: the parameters passed to navigated pages and to dialogs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace Prism.Common
{
    /// <summary>
    /// What navigation and dialog parameters share.
    /// </summary>
    public interface IParameters : IEnumerable<KeyValuePair<string, object>>
    {
        object this[string key] { get; }

        int Count { get; }

        IEnumerable<string> Keys { get; }

        void Add(string key, object value);

        bool ContainsKey(string key);

        T GetValue<T>(string key);

        bool TryGetValue<T>(string key, out T value);
    }

    /// <summary>
    /// Ordered key/value pairs; keys may repeat, values may be null and are passed by reference. A key
    /// that is missing reads as null.
    /// </summary>
    public abstract class ParametersBase : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly List<KeyValuePair<string, object>> _entries = new List<KeyValuePair<string, object>>();

        protected ParametersBase()
        {
        }

        /// <summary>
        /// Reads a query such as "?id=3&amp;name=a%20b".
        /// </summary>
        protected ParametersBase(string query)
        {
            foreach (var pair in (query ?? string.Empty).TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                Add(Uri.UnescapeDataString(parts[0]), parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : string.Empty);
            }
        }

        public object this[string key] => _entries.FirstOrDefault(e => e.Key == key).Value;

        public int Count => _entries.Count;

        public IEnumerable<string> Keys => _entries.Select(e => e.Key);

        public void Add(string key, object value) => _entries.Add(new KeyValuePair<string, object>(key, value));

        public bool ContainsKey(string key) => _entries.Any(e => e.Key == key);

        public T GetValue<T>(string key) => TryGetValue(key, out T value) ? value : default;

        /// <summary>
        /// A value of another type is converted, for example the text of a query value.
        /// </summary>
        public bool TryGetValue<T>(string key, out T value)
        {
            value = default;
            if (!ContainsKey(key))
                return false;

            var stored = this[key];
            if (stored is T typed)
                value = typed;
            else if (stored is string text)
                value = (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(text);
            else if (stored != null)
                value = (T)Convert.ChangeType(stored, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T), CultureInfo.InvariantCulture);
            return true;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Prism.Navigation
{
    public interface INavigationParameters : Common.IParameters
    {
    }

    public enum NavigationMode
    {
        Back,
        New
    }

    public class NavigationParameters : Common.ParametersBase, INavigationParameters
    {
        public NavigationParameters()
        {
        }

        public NavigationParameters(string query) : base(query)
        {
        }

        internal NavigationMode NavigationMode { get; set; }

        /// <summary>
        /// A copy of the given parameters (none if null), then the values of the query.
        /// </summary>
        internal static NavigationParameters For(INavigationParameters parameters, string query, NavigationMode mode)
        {
            var copy = new NavigationParameters(query) { NavigationMode = mode };
            foreach (var entry in parameters ?? Enumerable.Empty<KeyValuePair<string, object>>())
                copy.Add(entry.Key, entry.Value);
            return copy;
        }
    }

    public static class INavigationParametersExtensions
    {
        /// <summary>
        /// New when the page was navigated to, Back when a page above it was closed.
        /// </summary>
        public static NavigationMode GetNavigationMode(this INavigationParameters parameters) => (parameters as NavigationParameters)?.NavigationMode ?? NavigationMode.New;
    }
}

namespace Prism.Services.Dialogs
{
    public interface IDialogParameters : Common.IParameters
    {
    }

    public class DialogParameters : Common.ParametersBase, IDialogParameters
    {
        public DialogParameters()
        {
        }

        public DialogParameters(string query) : base(query)
        {
        }
    }
}
