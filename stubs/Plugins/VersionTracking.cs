// Stand-in for Plugin.VersionTracking: the app versions this device has run, kept in the settings
// file.
using System;
using System.Linq;
using Plugin.Settings;
using Xamarin.Essentials;

namespace Plugin.VersionTracking
{
    public static class CrossVersionTracking
    {
        public static VersionTrackingImplementation Current { get; } = new VersionTrackingImplementation();
    }

    public class VersionTrackingImplementation
    {
        private const string VersionsKey = "VersionTracking.Versions";

        /// <summary>
        /// Adds the running "version (build)" to the list of versions seen, once.
        /// </summary>
        public void Track()
        {
            var version = $"{AppInfo.VersionString} ({AppInfo.BuildString})";
            var versions = CrossSettings.Current.GetValueOrDefault(VersionsKey, string.Empty);
            if (!versions.Split(';').Contains(version))
                CrossSettings.Current.AddOrUpdateValue(VersionsKey, versions.Length == 0 ? version : $"{versions};{version}");
        }
    }
}
