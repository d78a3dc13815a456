/*
 * Two activities receive browser redirects that end a web sign-in, each matched by its own custom
 * URI scheme, and pass them on to the Xamarin.Essentials WebAuthenticator callback handling.
 */
using Android.App;
using Android.Content.PM;
using Xamarin.Essentials;

/// <summary>
/// Exported lets the browser start this activity, NoHistory keeps it off the back stack, and
/// SingleTop reuses an instance already on top.
/// </summary>
[Activity(NoHistory = true, LaunchMode = LaunchMode.SingleTop, Exported = true)]
[IntentFilter(new[] { Android.Content.Intent.ActionView },
    Categories = new[] { Android.Content.Intent.CategoryDefault, Android.Content.Intent.CategoryBrowsable },
    DataScheme = CALLBACK_SCHEME)]
public class WebAuthenticationCallbackActivity : WebAuthenticatorCallbackActivity
{
    // The redirect URI scheme used at sign-in must match this value for the callback to reach this
    // activity.
    const string CALLBACK_SCHEME = "DraletoApp";
}

/// <summary>
/// Same settings as the activity above; only the scheme differs, so each provider's redirect
/// reaches its own activity.
/// </summary>
[Activity(NoHistory = true, LaunchMode = LaunchMode.SingleTop, Exported = true)]
[IntentFilter(new[] { Android.Content.Intent.ActionView },
    Categories = new[] { Android.Content.Intent.CategoryDefault, Android.Content.Intent.CategoryBrowsable },
    DataScheme = CALLBACK_SCHEME)]
public class FacebookWebAuthenticationCallbackActivity : WebAuthenticatorCallbackActivity
{
    //fb{your-app-id}
    const string CALLBACK_SCHEME = "fbYOUR-FACEBOOK-APP-ID";
}
