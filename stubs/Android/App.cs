// Stand-in for Android.App: activities and their lifecycle, the application context, notifications
// (written to the output instead of the status bar) and alarms (delivered on the main thread at their time).
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Android.App
{
    /// <summary>
    /// A screen of the app. The host (playing the OS) drives the lifecycle with the Perform methods,
    /// each run on the main thread.
    /// </summary>
    public class Activity : Context
    {
        public bool IsTaskRoot => true;

        public bool IsFinishing { get; private set; }

        /// <summary>
        /// The intent that started the activity; empty when the launcher started it.
        /// </summary>
        public Intent Intent { get; set; } = new Intent();

        public void PerformCreate(Bundle savedInstanceState)
        {
            var name = GetType().GetCustomAttribute<ActivityAttribute>()?.Name;
            if (name?.Contains(".") == true)
                Package = name.Substring(0, name.LastIndexOf('.'));
            Looper.Run(() => OnCreate(savedInstanceState));
        }

        public void PerformResume() => Looper.Run(OnResume);

        /// <summary>
        /// The user pressed the back button.
        /// </summary>
        public void PerformBackPressed() => Looper.Run(OnBackPressed);

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnResume()
        {
        }

        public virtual void OnBackPressed() => Finish();

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        public void Finish()
        {
            IsFinishing = true;
        }
    }

    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public string RoundIcon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public bool Exported { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
    }

    public sealed class Notification : Java.Lang.Object
    {
        public string ChannelId { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        public long When { get; set; }
        public PendingIntent ContentIntent { get; set; }
    }

    [Flags]
    public enum NotificationDefaults
    {
        All = -1
    }

    public enum NotificationImportance
    {
        Default = 3
    }

    public sealed class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, Java.Lang.ICharSequence name, NotificationImportance importance)
        {
            Id = id;
        }

        public string Id { get; }
        public string Description { get; set; }
    }

    /// <summary>
    /// Shows a notification by writing "[Notification] title: text"; Shown holds those still shown.
    /// As on Android 8+, one posted to a channel never created is dropped, as is any while the app's
    /// notifications are turned off.
    /// </summary>
    public sealed class NotificationManager : Java.Lang.Object
    {
        private static readonly HashSet<string> _channels = new HashSet<string>();

        public static Dictionary<int, Notification> Shown { get; } = new Dictionary<int, Notification>();

        public void CreateNotificationChannel(NotificationChannel channel) => _channels.Add(channel.Id);

        public void Notify(int id, Notification notification)
        {
            if (!_channels.Contains(notification.ChannelId) || !AndroidX.Core.App.NotificationManagerCompat.NotificationsEnabled)
                return;
            Shown[id] = notification;
            Console.WriteLine($"[Notification] {notification.Title}: {notification.Text}");
        }

        public void Cancel(int id) => Shown.Remove(id);

        public void CancelAll() => Shown.Clear();
    }

    [Flags]
    public enum PendingIntentFlags
    {
        Immutable = 0x4000000,
        UpdateCurrent = 0x8000000
    }

    /// <summary>
    /// An intent to deliver later; two are the same when kind, request code, target and action match,
    /// and asking again for the same one gives the first, with its extras, unless UpdateCurrent is set.
    /// </summary>
    public sealed class PendingIntent : Java.Lang.Object
    {
        private static readonly Dictionary<string, PendingIntent> _existing = new Dictionary<string, PendingIntent>();

        private PendingIntent(bool broadcast, int requestCode, Intent intent)
        {
            IsBroadcast = broadcast;
            RequestCode = requestCode;
            Intent = intent;
        }

        public bool IsBroadcast { get; }
        public int RequestCode { get; }
        public Intent Intent { get; }

        internal string Key => $"{IsBroadcast}|{RequestCode}|{Intent.Component}|{Intent.Action}";

        /// <summary>
        /// What a tap on a notification does: starts the activity with this intent.
        /// </summary>
        public void Send()
        {
            var activity = (Activity)Activator.CreateInstance(Intent.Component);
            activity.Intent = Intent;
            activity.PerformCreate(null);
            activity.PerformResume();
        }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            Get(new PendingIntent(false, requestCode, intent), flags);

        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            Get(new PendingIntent(true, requestCode, intent), flags);

        private static PendingIntent Get(PendingIntent asked, PendingIntentFlags flags)
        {
            lock (_existing)
            {
                if (!flags.HasFlag(PendingIntentFlags.UpdateCurrent) && _existing.TryGetValue(asked.Key, out var existing))
                    return existing;
                return _existing[asked.Key] = asked;
            }
        }
    }

    public enum AlarmType
    {
        RtcWakeup = 0
    }

    /// <summary>
    /// Delivers a broadcast to a new instance of the intent's receiver on the main thread at the
    /// given epoch milliseconds (at once when past); setting the same pending intent again replaces it.
    /// Pending holds those still to come.
    /// </summary>
    public sealed class AlarmManager : Java.Lang.Object
    {
        private static readonly Dictionary<string, object> _alarms = new Dictionary<string, object>();
        private static readonly Dictionary<string, PendingIntent> _operations = new Dictionary<string, PendingIntent>();

        public static IList<PendingIntent> Pending
        {
            get
            {
                lock (_alarms)
                    return new List<PendingIntent>(_operations.Values);
            }
        }

        public void Cancel(PendingIntent operation)
        {
            lock (_alarms)
            {
                if (_alarms.TryGetValue(operation.Key, out var old))
                    Looper.Cancel(old);
                _alarms.Remove(operation.Key);
                _operations.Remove(operation.Key);
            }
        }

        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation) =>
            SetExactAndAllowWhileIdle(type, triggerAtMillis, operation);

        public void SetExact(AlarmType type, long triggerAtMillis, PendingIntent operation) =>
            SetExactAndAllowWhileIdle(type, triggerAtMillis, operation);

        public void SetExactAndAllowWhileIdle(AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
            lock (_alarms)
            {
                Cancel(operation);
                _operations[operation.Key] = operation;
                _alarms[operation.Key] = Looper.PostAt(DateTimeOffset.FromUnixTimeMilliseconds(triggerAtMillis).UtcDateTime, () =>
                {
                    lock (_alarms)
                    {
                        _alarms.Remove(operation.Key);
                        _operations.Remove(operation.Key);
                    }
                    if (operation.IsBroadcast)
                        ((BroadcastReceiver)Activator.CreateInstance(operation.Intent.Component)).OnReceive(Application.Context, operation.Intent);
                });
            }
        }
    }
}
