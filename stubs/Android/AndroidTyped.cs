// Stand-in for the Android-only members of Xamarin.Essentials, Plugin.CurrentActivity and
// Xamarin.Auth's Android presenter: the parts that take Android types.
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Hands the activity to the device features; they need nothing from it here, and permission
    /// requests are answered at once, so no result is waited for.
    /// </summary>
    public static class Platform
    {
        public static Activity CurrentActivity { get; private set; }

        public static void Init(Activity activity, Bundle bundle) => CurrentActivity = activity;

        public static void OnResume(Activity activity = null)
        {
        }

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }

    /// <summary>
    /// Receives a web sign-in's redirect; the sign-in stand-in completes without a redirect.
    /// </summary>
    public abstract class WebAuthenticatorCallbackActivity : Activity
    {
    }
}

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; }

        void Init(Activity activity, Bundle bundle);
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();

        private sealed class CurrentActivityImplementation : ICurrentActivity
        {
            public Activity Activity { get; private set; }

            public void Init(Activity activity, Bundle bundle) => Activity = activity;
        }
    }
}

namespace Xamarin.Auth.Presenters.XamarinAndroid
{
    /// <summary>
    /// Gives the sign-in presenter its activity; the stand-in presenter shows no screen.
    /// </summary>
    public static class AuthenticationConfiguration
    {
        public static void Init(Activity activity, Bundle bundle)
        {
        }
    }
}
