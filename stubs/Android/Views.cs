// Stand-in for Android views, widgets, graphics, media, runtime and AndroidX notification helpers.
// Views keep their state; nothing draws.
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public enum TextAlignment
    {
        Inherit,
        Gravity,
        TextStart,
        TextEnd,
        Center
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Cancel = 3
    }

    public sealed class MotionEvent : Java.Lang.Object
    {
        public MotionEventActions Action { get; set; }
    }

    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public TextAlignment TextAlignment { get; set; }

        public int BackgroundResource { get; private set; }

#pragma warning disable 67
        /// <summary>
        /// Nothing raises Touch in this stub because there is no screen, whereas on Android it
        /// fires for each touch event the view receives.
        /// </summary>
        public event EventHandler<TouchEventArgs> Touch;
#pragma warning restore 67

        public void SetBackgroundResource(int resid) => BackgroundResource = resid;

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(MotionEvent e)
            {
                Event = e;
            }

            public MotionEvent Event { get; }
        }
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context)
        {
        }
    }
}

namespace Android.Widget
{
    public class ImageView : Android.Views.View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public Drawable Drawable { get; private set; }

        public void SetImageDrawable(Drawable drawable) => Drawable = drawable;
    }

    public class TextView : Android.Views.View
    {
        public TextView(Context context) : base(context)
        {
        }

        public bool AllCaps { get; private set; }

        public void SetAllCaps(bool allCaps) => AllCaps = allCaps;
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }
    }

    public enum ToastLength
    {
        Short,
        Long
    }

    /// <summary>
    /// Shows a short message by writing "[Toast] text".
    /// </summary>
    public sealed class Toast : Java.Lang.Object
    {
        private string _text;

        /// <summary>
        /// The context and the duration are ignored here, and Show writes the text to the console
        /// instead of displaying it on screen for a short or long time as Android does.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { _text = text };

        public void Show() => Console.WriteLine($"[Toast] {_text}");
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public Color(byte r, byte g, byte b, byte a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public byte A { get; }
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }

        public static implicit operator int(Color c) => c.A << 24 | c.R << 16 | c.G << 8 | c.B;
    }

    public class ColorFilter : Java.Lang.Object
    {
    }

    public sealed class LightingColorFilter : ColorFilter
    {
        /// <summary>
        /// Both arguments are ignored, so this filter records no colours, whereas Android
        /// multiplies and adds them to each pixel it draws.
        /// </summary>
        public LightingColorFilter(int mul, int add)
        {
        }
    }

    public sealed class Bitmap : Java.Lang.Object
    {
    }

    public static class BitmapFactory
    {
        /// <summary>
        /// Returns an empty bitmap and leaves the options' OutWidth and OutHeight unset, whereas
        /// Android decodes the resource and fills those in with its size.
        /// </summary>
        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id, Options opts) => new Bitmap();

        public sealed class Options : Java.Lang.Object
        {
            public int OutHeight { get; set; }
            public int OutWidth { get; set; }
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public int Alpha { get; set; } = 255;

        public ColorFilter ColorFilter { get; private set; }

        public Drawable Mutate() => this;

        public void SetColorFilter(ColorFilter filter) => ColorFilter = filter;
    }

    public sealed class GradientDrawable : Drawable
    {
        public int Color { get; private set; }
        public float CornerRadius { get; private set; }
        public int StrokeWidth { get; private set; }
        public int StrokeColor { get; private set; }

        public void SetColor(int argb) => Color = argb;

        public void SetCornerRadius(float radius) => CornerRadius = radius;

        public void SetStroke(int width, int color)
        {
            StrokeWidth = width;
            StrokeColor = color;
        }
    }
}

namespace Android.Net
{
    public sealed class Uri : Java.Lang.Object
    {
        public Uri(string value)
        {
            Value = value;
        }

        public string Value { get; }

        public override string ToString() => Value;
    }
}

namespace Android.Media
{
    public enum RingtoneType
    {
        Alarm = 4
    }

    public static class RingtoneManager
    {
        public static Android.Net.Uri GetDefaultUri(RingtoneType type) => new Android.Net.Uri("content://settings/system/alarm_alert");
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    /// <summary>
    /// The generated resource ids are final here, so there is nothing to update.
    /// </summary>
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}

namespace AndroidX.Core.App
{
    public static class NotificationCompat
    {
        /// <summary>
        /// Keeps what the notification shows; sound, vibration and icons are accepted and not played.
        /// </summary>
        public sealed class Builder : Java.Lang.Object
        {
            private readonly Notification _notification = new Notification();

            public Builder(Context context, string channelId)
            {
                _notification.ChannelId = channelId;
            }

            public Builder SetContentTitle(string title) => Do(() => _notification.Title = title);
            public Builder SetContentText(string text) => Do(() => _notification.Text = text);
            public Builder SetWhen(long when) => Do(() => _notification.When = when);
            public Builder SetContentIntent(PendingIntent intent) => Do(() => _notification.ContentIntent = intent);
            public Builder SetVibrate(long[] pattern) => this;
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetDefaults(int defaults) => this;
            public Builder SetSound(Android.Net.Uri sound) => this;
            public Builder SetAutoCancel(bool autoCancel) => this;
            public Builder SetShowWhen(bool show) => this;
            public Builder SetLargeIcon(Bitmap icon) => this;

            public Notification Build() => _notification;

            private Builder Do(Action set)
            {
                set();
                return this;
            }
        }
    }

    public sealed class NotificationManagerCompat
    {
        /// <summary>
        /// The phone's setting for the app's notifications.
        /// </summary>
        public static bool NotificationsEnabled { get; set; } = true;

        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();

        public bool AreNotificationsEnabled() => NotificationsEnabled;
    }
}

namespace Android.Gms.Common
{
    internal static class Namespace
    {
    }
}

namespace Android.Gms.Common.Apis
{
    internal static class Namespace
    {
    }
}

namespace Android.Media.Session
{
    internal static class Namespace
    {
    }
}

namespace Android.Util
{
    internal static class Namespace
    {
    }
}
