// Stand-in for Xamarin.Essentials FileSystem: the app's folders live under the data folder
// (DRALETO_DATA_DIR, or a DRALETO folder under the local application data).
using System;
using System.IO;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        /// <summary>
        /// Files the app keeps; created on demand.
        /// </summary>
        public static string AppDataDirectory => DataFolder.Folder("files");

        /// <summary>
        /// Files the app may lose, such as exported spreadsheets; created on demand.
        /// </summary>
        public static string CacheDirectory => DataFolder.Folder("cache");
    }

    /// <summary>
    /// The folder every device stand-in keeps its files in, read from the environment on each use.
    /// </summary>
    internal static class DataFolder
    {
        public static string Folder(string name = null)
        {
            var path = Environment.GetEnvironmentVariable("DRALETO_DATA_DIR");
            if (string.IsNullOrEmpty(path))
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DRALETO");
            if (name != null)
                path = Path.Combine(path, name);
            Directory.CreateDirectory(path);
            return path;
        }

        public static string File(string name) => Path.Combine(Folder(), name);
    }
}
