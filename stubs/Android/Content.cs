// Stand-in for Android.Content (Context, Intent, BroadcastReceiver) and Android.Content.PM/.Res.
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content.Res;

namespace Android.Content
{
    /// <summary>
    /// The app's view of the device: one notification and one alarm service per process.
    /// </summary>
    public abstract class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";
        public const string AlarmService = "alarm";

        private static readonly NotificationManager _notificationManager = new NotificationManager();
        private static readonly AlarmManager _alarmManager = new AlarmManager();

        /// <summary>
        /// The package of the launched activity's manifest name.
        /// </summary>
        internal static string Package = "app";

        /// <summary>
        /// Only the notification and alarm service names are recognised here, and every other name
        /// gives null, whereas Android returns the matching manager for each system service it
        /// provides.
        /// </summary>
        public Java.Lang.Object GetSystemService(string name) =>
            name == NotificationService ? _notificationManager : name == AlarmService ? (Java.Lang.Object)_alarmManager : null;

        public Resources Resources { get; } = new Resources();

        public AssetManager Assets { get; } = new AssetManager();

        public string PackageName => Package;

        public ApplicationInfo ApplicationInfo { get; } = new ApplicationInfo();

        public Context ApplicationContext => Application.Context;

        /// <summary>
        /// Starts a system screen: writes the action it would open.
        /// </summary>
        public void StartActivity(Intent intent) => Console.WriteLine($"[Activity] {intent.Action}");
    }

    public sealed class ApplicationInfo
    {
        /// <summary>
        /// A fixed uid for every app in this stub, whereas Android assigns each installed app its
        /// own uid.
        /// </summary>
        public int Uid => 10000;
    }

    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";

        private readonly Dictionary<string, object> _extras = new Dictionary<string, object>();

        public Intent()
        {
        }

        public Intent(Context context, Type type)
        {
            Component = type;
        }

        /// <summary>
        /// The class the intent is addressed to.
        /// </summary>
        public Type Component { get; }

        public string Action { get; private set; }

        public ActivityFlags Flags { get; private set; }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent PutExtra(string name, string value) => Put(name, value);

        public Intent PutExtra(string name, int value) => Put(name, value);

        public Intent PutExtra(string name, long value) => Put(name, value);

        public int GetIntExtra(string name, int defaultValue) => _extras.TryGetValue(name, out var v) && v is int i ? i : defaultValue;

        public long GetLongExtra(string name, long defaultValue) => _extras.TryGetValue(name, out var v) && v is long l ? l : defaultValue;

        public string GetStringExtra(string name) => _extras.TryGetValue(name, out var v) ? v as string : null;

        private Intent Put(string name, object value)
        {
            _extras[name] = value;
            return this;
        }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode
    {
        Multiple,
        SingleTop,
        SingleTask,
        SingleInstance
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }
}

namespace Android.Content.Res
{
    public sealed class Resources : Java.Lang.Object
    {
    }

    /// <summary>
    /// Opens the files under an Assets folder beside the program.
    /// </summary>
    public sealed class AssetManager : Java.Lang.Object
    {
        /// <summary>
        /// Reads files from an Assets folder beside the program's base directory, whereas Android
        /// reads the assets packed into the app's package.
        /// </summary>
        public Stream Open(string fileName) => File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Assets", fileName));
    }
}
