// Stand-in for Plugin.Settings: typed values under string keys, kept in the data folder's
// settings.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;
using Xamarin.Essentials;

namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// GetValueOrDefault returns the default while the key is absent. AddOrUpdateValue returns
    /// whether the stored value changed; a null string removes the key.
    /// </summary>
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);
        bool GetValueOrDefault(string key, bool defaultValue);
        int GetValueOrDefault(string key, int defaultValue);
        DateTime GetValueOrDefault(string key, DateTime defaultValue);
        bool AddOrUpdateValue(string key, string value);
        bool AddOrUpdateValue(string key, bool value);
        bool AddOrUpdateValue(string key, int value);
        bool AddOrUpdateValue(string key, DateTime value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        private static readonly Lazy<ISettings> _current = new Lazy<ISettings>(() => new SettingsImplementation(DataFolder.File("settings.json")));

        public static ISettings Current => _current.Value;
    }

    /// <summary>
    /// Values are stored as invariant text (DateTime round-trip, keeping its Kind); every change
    /// rewrites the file. Safe to use from several threads.
    /// </summary>
    public class SettingsImplementation : ISettings
    {
        private static readonly CultureInfo _invariant = CultureInfo.InvariantCulture;
        private readonly object _lock = new object();
        private readonly string _path;
        private readonly Dictionary<string, string> _values;

        public SettingsImplementation(string path)
        {
            _path = path;
            _values = File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path))
                : new Dictionary<string, string>();
        }

        public string GetValueOrDefault(string key, string defaultValue) => Get(key, defaultValue, v => v);
        public bool GetValueOrDefault(string key, bool defaultValue) => Get(key, defaultValue, bool.Parse);
        public int GetValueOrDefault(string key, int defaultValue) => Get(key, defaultValue, v => int.Parse(v, _invariant));
        public DateTime GetValueOrDefault(string key, DateTime defaultValue) => Get(key, defaultValue, v => DateTime.Parse(v, _invariant, DateTimeStyles.RoundtripKind));

        public bool AddOrUpdateValue(string key, string value) => Set(key, value);
        public bool AddOrUpdateValue(string key, bool value) => Set(key, value.ToString(_invariant));
        public bool AddOrUpdateValue(string key, int value) => Set(key, value.ToString(_invariant));
        public bool AddOrUpdateValue(string key, DateTime value) => Set(key, value.ToString("o", _invariant));

        private T Get<T>(string key, T defaultValue, Func<string, T> parse)
        {
            lock (_lock)
                return _values.TryGetValue(key, out var value) ? parse(value) : defaultValue;
        }

        private bool Set(string key, string value) => Change(() =>
        {
            if (value == null)
                return _values.Remove(key);
            var changed = !_values.TryGetValue(key, out var old) || old != value;
            _values[key] = value;
            return changed;
        });

        /// <summary>
        /// Runs a change under the lock and saves the file when it changed anything.
        /// </summary>
        private bool Change(Func<bool> change)
        {
            lock (_lock)
            {
                if (!change())
                    return false;
                File.WriteAllText(_path, JsonConvert.SerializeObject(_values, Formatting.Indented));
                return true;
            }
        }
    }
}
