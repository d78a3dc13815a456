// Stand-in for Plugin.DeviceInfo: the device id kept in the data folder and the app's version.
using System;
using System.IO;
using Xamarin.Essentials;

namespace Plugin.DeviceInfo
{
    public static class CrossDeviceInfo
    {
        private static readonly Lazy<DeviceInfoImplementation> _current = new Lazy<DeviceInfoImplementation>(() => new DeviceInfoImplementation());

        public static DeviceInfoImplementation Current => _current.Value;
    }

    public class DeviceInfoImplementation
    {
        private readonly Lazy<string> _id = new Lazy<string>(ReadOrCreateId);

        /// <summary>
        /// Made on first use and kept in the data folder's device-id file.
        /// </summary>
        public string Id => _id.Value;

        public string AppVersion => AppInfo.VersionString;

        public string AppBuild => AppInfo.BuildString;

        private static string ReadOrCreateId()
        {
            var file = DataFolder.File("device-id");
            if (!File.Exists(file))
                File.WriteAllText(file, Guid.NewGuid().ToString());
            return File.ReadAllText(file).Trim();
        }
    }
}
