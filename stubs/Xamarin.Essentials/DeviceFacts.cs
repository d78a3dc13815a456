// Stand-in for Xamarin.Essentials AppInfo, DeviceInfo and DeviceDisplay: facts about the app and
// the machine it runs on, which plays an Android phone with a headless display.
using System;
using System.IO;
using System.Reflection;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Name and version of the running app's assembly (the one holding Application.Current):
    /// version "major.minor", build = the third version number.
    /// </summary>
    public static class AppInfo
    {
        private static AssemblyName App
            => (Xamarin.Forms.Application.Current?.GetType().Assembly ?? Assembly.GetEntryAssembly()).GetName();

        public static string PackageName => App.Name;

        public static string VersionString => App.Version.ToString(2);

        public static string BuildString => App.Version.Build.ToString();
    }

    public static class DeviceInfo
    {
        private const string VendorFile = "/sys/class/dmi/id/sys_vendor";

        public static string Manufacturer => File.Exists(VendorFile) ? File.ReadAllText(VendorFile).Trim() : "unknown";

        public static string Name => Environment.MachineName;

        public static string VersionString => Environment.OSVersion.Version.ToString();

        public static DevicePlatform Platform => DevicePlatform.Android;
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        private readonly string _name;

        private DevicePlatform(string name) => _name = name;

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");
        public static DevicePlatform watchOS { get; } = new DevicePlatform("watchOS");

        public bool Equals(DevicePlatform other) => _name == other._name;
        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);
        public override int GetHashCode() => _name?.GetHashCode() ?? 0;
        public override string ToString() => _name ?? string.Empty;

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);
        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    public static class DeviceDisplay
    {
        /// <summary>
        /// A headless display has no physical pixels, so one unit is one pixel.
        /// </summary>
        public static DisplayInfo MainDisplayInfo => new DisplayInfo(1);
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double density) => Density = density;

        public double Density { get; }
    }
}
