/*
 * Turns each alarm broadcast scheduled by the device notification service into a visible
 * notification. It reads the id, title, message and time from the intent extras and builds a
 * notification with alarm sound, vibration and a large icon. Tapping the notification opens
 * SplashActivity carrying the id. Any failure shows a toast instead of a notification.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Media;
using Android.Media.Session;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using AndroidX.Core.App;
using System;
using Xamarin.Forms;
using static Android.Graphics.BitmapFactory;

namespace DRALETO.Mobile.Droid
{
    [BroadcastReceiver]
    public class NotificationReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                var manager = (NotificationManager)context.GetSystemService(Context.NotificationService);

                // Falls back to 0 when the extra is missing. The same id is passed to Notify, so
                // CancelNotification can remove the notification by id.
                var messageId = intent.GetIntExtra("notification_id", 0);
                var messageTitle = intent.GetStringExtra("title");
                var messageMessage = intent.GetStringExtra("message");
                // The scheduled Unix milliseconds, shown as the notification's timestamp below.
                var messageTime = intent.GetLongExtra("time", 0);

                // The vibrate pattern waits 500 ms and then vibrates 500 ms. From Android 8, sound
                // and vibration are governed by the channel's settings.
                var notificationBuilder = new NotificationCompat.Builder(global::Android.App.Application.Context, "default")
                    .SetContentTitle(messageTitle)
                    .SetContentText(messageMessage)
                    .SetVibrate(new long[] { 500, 500 })
                    .SetSmallIcon(Resource.Drawable.ic_stat_clock_solid)
                    .SetDefaults((int)NotificationDefaults.All)
                    .SetSound(RingtoneManager.GetDefaultUri(RingtoneType.Alarm))
                    .SetAutoCancel(true);

                notificationBuilder.SetShowWhen(true).SetWhen(messageTime);

                try
                {
                    // If decoding throws, a second attempt is made, and if that also fails the
                    // notification is posted without a large icon.
                    var bitmap = BitmapFactory.DecodeResource(global::Android.App.Application.Context.Resources, Resource.Drawable.splashsmall, new BitmapFactory.Options { OutHeight = 512, OutWidth= 512 });
                    notificationBuilder.SetLargeIcon(bitmap);
                }
                catch (Exception)
                {
                    try
                    {
                        var bitmap = BitmapFactory.DecodeResource(global::Android.App.Application.Context.Resources, Resource.Drawable.splashsmall, new BitmapFactory.Options { OutHeight = 128, OutWidth = 128 });
                        notificationBuilder.SetLargeIcon(bitmap);
                    }
                    catch (Exception)
                    {
                    }

                }

                // InitiliazeNotificationResponses reads this id from the launched activity's
                // intent to log the launch.
                var resultIntent = new Intent(global::Android.App.Application.Context, typeof(SplashActivity));
                resultIntent.PutExtra("notification_id", messageId);
                var resultPendingIntent = PendingIntent.GetActivity(global::Android.App.Application.Context, 0, resultIntent, PendingIntentFlags.Immutable);
                notificationBuilder.SetContentIntent(resultPendingIntent);

                // Posting with an existing id replaces that notification instead of adding
                // another.
                manager.Notify(messageId, notificationBuilder.Build());
            }
            catch (Exception)
            {
                // Shown from the receiving context with fixed, untranslated text.
                Toast.MakeText(context, "Notification Failed", ToastLength.Long).Show();
            }
        }
    }
}
