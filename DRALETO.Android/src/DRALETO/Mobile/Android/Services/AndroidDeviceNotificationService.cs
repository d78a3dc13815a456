/*
 * Schedules and manages local reminders on Android. ShowSimpleNotification packs a notification's
 * id, title, message and time into a broadcast intent for NotificationReceiver and sets an exact
 * wake-up alarm for that time, creating the notification channel on first use. When the alarm
 * fires, the receiver posts the notification. Tapping it opens the app with the id, which
 * InitiliazeNotificationResponses reads to log telemetry. The static manager is set by the
 * constructor and used by cancellation and channel creation, so on Android 8 and later an instance
 * must exist before the static scheduling method runs.
 */
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Widget;
using AndroidX.Core.App;
using DRALETO.Mobile.Database.Objects;
using DRALETO.Mobile.Services;
using Plugin.CurrentActivity;
using System;
using System.Security.Principal;
using System.Threading.Tasks;
using Resource = DRALETO.Mobile.Droid.Resource;

namespace DRALETO.Mobile.Android.Services
{
    using Application = global::Android.App.Application;
    public class AndroidDeviceNotificationService : DeviceNotificationService
    {
        /// <summary>
        /// NotificationReceiver builds its notifications on the literal channel id "default", so
        /// this value must stay equal to it.
        /// </summary>
        public static string CHANNEL_ID = "default";
        public static string CHANNEL_NAME = "Kick Reminders";
        public static string CHANNEL_DESCRIPTION = "Kick reminder notifications channel.";
        public static string MESSAGE_TITLE_KEY = "title";
        public static string MESSAGE_MESSAGE_KEY = "message";

        /// <summary>
        /// Shared by all instances; each constructor overwrites it with the same system service.
        /// </summary>
        public static NotificationManager manager;
        /// <summary>
        /// Set after the first CreateNotificationChannel call, even below Android 8 where no
        /// channel is made, so later schedules skip the check.
        /// </summary>
        public static bool channelInitialized = false;

        private readonly TelemetryService _telemetryService;

        public AndroidDeviceNotificationService(TelemetryService telemetryService)
        {
            _telemetryService = telemetryService;
            manager = (NotificationManager)Application.Context.GetSystemService(global::Android.Content.Context.NotificationService);
        }

        public override async Task<bool> CheckNotificationEnabled()
        {
            try
            {
                return NotificationManagerCompat.From(global::Android.App.Application.Context).AreNotificationsEnabled();
            }
            catch (Exception)
            {
                // Any failure is treated as "enabled", so a broken check never reports
                // notifications as off.
                return true;
            }
        }

        public override void OpenNotificationSettingsPage()
        {
            var intent = new Intent();
            intent.SetAction("android.settings.APP_NOTIFICATION_SETTINGS");
            // Required because the activity is started from the application context rather than
            // from an activity.
            intent.AddFlags(ActivityFlags.NewTask);

            // The first two extras are read by older Android settings screens, and the third is
            // the standard extra used from Android 8 on.
            intent.PutExtra("app_package", Application.Context.PackageName);
            intent.PutExtra("app_uid", Application.Context.ApplicationInfo.Uid);
            intent.PutExtra("android.provider.extra.APP_PACKAGE", Application.Context.PackageName);

            Application.Context.StartActivity(intent);
        }

        public override void ShowToastNotification(string text)
        {
            Toast.MakeText(Application.Context, text, ToastLength.Long).Show();
        }

        public override void ShowNotification(RegisteredLocalNotification notification)
        {
            ShowSimpleNotification(notification);
        }

        public static void ShowSimpleNotification(RegisteredLocalNotification notification)
        {
            // The alarm and the receiver both need Unix milliseconds. A Local or Unspecified
            // DateTime is converted using the device's local offset, and a Utc one is taken as is.
            var showAt = new DateTimeOffset(notification.DateAndTime).ToUnixTimeMilliseconds();

            if (!channelInitialized)
                CreateNotificationChannel();

            // These extra keys are the ones NotificationReceiver reads back when the alarm fires.
            Intent notificationIntent = new Intent(global::Android.App.Application.Context, typeof(DRALETO.Mobile.Droid.NotificationReceiver));
            notificationIntent.PutExtra("notification_id", notification.RegisteredDeviceNotificationId);
            notificationIntent.PutExtra("title", notification.Title);
            notificationIntent.PutExtra("message", notification.Message);
            notificationIntent.PutExtra("time", showAt);
            // The notification id doubles as the request code, so a second reminder with the same
            // id replaces the pending alarm and its text instead of adding one.
            PendingIntent pendingIntent = PendingIntent.GetBroadcast(global::Android.App.Application.Context, notification.RegisteredDeviceNotificationId, notificationIntent, PendingIntentFlags.Immutable | PendingIntentFlags.UpdateCurrent);

            AlarmManager alarmManager = (AlarmManager)global::Android.App.Application.Context.GetSystemService(global::Android.Content.Context.AlarmService);
            // RtcWakeup uses wall-clock milliseconds and wakes the device. Set is exact only
            // before API 19, SetExact keeps exactness for API 19 to 22, and from API 23
            // SetExactAndAllowWhileIdle also fires in Doze.
            if (Build.VERSION.SdkInt < BuildVersionCodes.Kitkat)
            {
                alarmManager.Set(AlarmType.RtcWakeup,
                    showAt,
                    pendingIntent);
            }
            else if (BuildVersionCodes.Kitkat <= Build.VERSION.SdkInt && Build.VERSION.SdkInt < BuildVersionCodes.M)
            {
                alarmManager.SetExact(
                    AlarmType.RtcWakeup,
                    showAt,
                    pendingIntent);
            }
            else
            {
                alarmManager.SetExactAndAllowWhileIdle(
                        AlarmType.RtcWakeup,
                        showAt,
                        pendingIntent);
            }
        }

        /// <summary>
        /// Removes a notification already shown and its scheduled alarm. Errors are swallowed.
        /// </summary>
        public override void CancelNotification(int registeredDeviceNotificationId)
        {
            try
            {
                // Removes the notification if it is already shown; the next lines cancel the alarm
                // if it has not fired yet.
                manager.Cancel(registeredDeviceNotificationId);
                // PendingIntent matching ignores extras, so this bare intent with the same
                // receiver and request code matches the scheduled one and cancels its alarm.
                var intent = new Intent(Application.Context, typeof(DRALETO.Mobile.Droid.NotificationReceiver));
                ((AlarmManager)Application.Context.GetSystemService(global::Android.Content.Context.AlarmService)).Cancel(PendingIntent.GetBroadcast(Application.Context, registeredDeviceNotificationId, intent, PendingIntentFlags.Immutable));
            }
            catch (Exception)
            {

            }
        }

        public override void CancelAllNotifications()
        {
            try
            {
                // Clears only notifications already shown; alarms that are still pending keep
                // firing.
                manager.CancelAll();
            }
            catch (Exception)
            {

            }
        }

        protected static void CreateNotificationChannel()
        {
            // Notification channels exist only from Android 8, and posting there without a channel
            // fails to show.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                Java.Lang.String channelName = new Java.Lang.String(CHANNEL_NAME);
                NotificationChannel channel = new NotificationChannel(CHANNEL_ID, channelName, NotificationImportance.Default);
                channel.Description = CHANNEL_DESCRIPTION;

                manager.CreateNotificationChannel(channel);
            }
            channelInitialized = true;
        }

        /// <summary>
        /// An app opened by tapping a notification carries the notification's id in its intent.
        /// </summary>
        public override void InitiliazeNotificationResponses()
        {
            // Yields -1 when there is no current activity or its intent has no id;
            // NotificationReceiver puts the id into the SplashActivity intent.
            var notificationId = CrossCurrentActivity.Current.Activity?.Intent.GetIntExtra("notification_id", -1) ?? -1;
            if (notificationId >= 0)
            {
                RespondToNotification(notificationId);
            }
        }

        public override void RespondToNotification(int notificationId)
        {
            // The id is not used; a launch from a notification only records a telemetry event.
            _telemetryService.LaunchedFromNotification();
        }
    }
}
