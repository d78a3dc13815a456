/*
 * Turns the base class's OAuth2 outcome into OnLogin, carrying a completed GoogleUser, or into
 * OnError with empty args. Current is the one instance Initialize creates, and a later Initialize
 * replaces it together with its subscribers.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using DRALETO.Mobile.Services;
using DRALETO.Services.GoogleAuth;

namespace DRALETO.Mobile.Droid.Services
{
    /// <summary>
    /// Google sign-in on Android; AuthService waits for OnLogin or OnError.
    /// </summary>
    public class AndroidGoogleAuthenticationService : AndroidAuthenticationService, IGoogleAuthenticationService
    {
        public static int AuthActivityID = 9001;

        public static AndroidGoogleAuthenticationService Current { get; private set; }

        public event EventHandler<GoogleClientResultEventArgs<GoogleUser>> OnLogin;
        public event EventHandler OnError;

        public static void Initialize(Activity activity)
        {
            Current = new AndroidGoogleAuthenticationService();
        }

        public Task<string> Authenticate()
        {
            // As with Facebook, the returned token is the one held when SignIn returns, not
            // necessarily the one from this sign-in.
            SignIn("draleto-android", "openid email profile", "https://accounts.google.com/o/oauth2/v2/auth", "DraletoApp:/oauth2redirect");
            return Task.FromResult(GetAccessToken());
        }

        /// <summary>
        /// The user gets only the Id the sign-in stored from the account's user_id property; no
        /// other field is set here.
        /// </summary>
        protected override void SignedIn() =>
            OnLogin?.Invoke(this, new GoogleClientResultEventArgs<GoogleUser> { Data = new GoogleUser { Id = GetUserId() }, Status = GoogleActionStatus.Completed });

        protected override void Failed() => OnError?.Invoke(this, EventArgs.Empty);
    }
}
