/*
 * Keeps one Facebook sign-in service per process, created by Initialize and read through Current.
 * The base class runs the OAuth2 screen, and this class passes its outcome to the login or error
 * handler that was set beforehand.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using DRALETO.Mobile.Services;

namespace DRALETO.Mobile.Droid.Services
{
    /// <summary>
    /// Facebook sign-in on Android; the login handler receives the access token.
    /// </summary>
    public class AndroidFacebookAuthenticationService : AndroidAuthenticationService, IFacebookAuthenticationService
    {
        private EventHandler _onError;
        private EventHandler<string> _onLogin;

        public static AndroidFacebookAuthenticationService Current { get; private set; }

        public static void Initialize(Activity activity)
        {
            Current = new AndroidFacebookAuthenticationService();
        }

        public void SetOnError(EventHandler value) => _onError = value;

        public void SetOnLogin(EventHandler<string> value) => _onLogin = value;

        public Task<string> Authenticate()
        {
            // Returns the token held when SignIn returns. The token from the sign-in this starts
            // reaches the caller through the login handler.
            SignIn("draleto-android", "public_profile email", "https://www.facebook.com/dialog/oauth/", "fbYOUR-FACEBOOK-APP-ID://authorize");
            return Task.FromResult(GetAccessToken());
        }

        protected override void SignedIn() => _onLogin?.Invoke(this, GetAccessToken());

        protected override void Failed() => _onError?.Invoke(this, EventArgs.Empty);
    }
}
