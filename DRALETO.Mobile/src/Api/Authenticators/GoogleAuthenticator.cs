/*
 * Lets one Google sign-in serve both completion paths. With event args from the shared OAuth2 flow
 * it reads the account as the base class does. With none, it asks the injected platform Google
 * service, which keeps the token and user id of its own sign-in.
 */
using System.Threading.Tasks;
using DRALETO.Mobile.Services;
using Xamarin.Auth;

namespace DRALETO.Mobile.Api.Authenticators
{
    /// <summary>
    /// Google sign-in; on Android it completes in the platform's Google service, which then
    /// passes no event args, so the token and user id come from that service.
    /// </summary>
    public class GoogleAuthenticator : OAuth2SocialAuthenticator
    {
        private readonly IGoogleAuthenticationService _googleAuthentication;

        public override string ProviderName => "Google";

        public GoogleAuthenticator(IGoogleAuthenticationService googleAuthentication, TelemetryService telemetryService) : base(telemetryService)
        {
            _googleAuthentication = googleAuthentication;
        }

        public override WebRedirectAuthenticator GetAuthenticator()
        {
            return CreateAuthenticator("YOUR_GOOGLE_CLIENT_ID", "openid email profile",
                "https://accounts.google.com/o/oauth2/v2/auth",
                "com.googleusercontent.apps.YOUR_GOOGLE_CLIENT_ID:/oauth2redirect",
                "https://oauth2.googleapis.com/token",
                "https://www.googleapis.com/oauth2/v2/userinfo");
        }

        public override Task<string> GetUserId(AuthenticatorCompletedEventArgs e, string accessToken)
        {
            // A null e selects the platform service; otherwise the id is the account's Username,
            // which the userinfo endpoint's id fills in.
            return e == null ? Task.FromResult(_googleAuthentication.GetUserId()) : base.GetUserId(e, accessToken);
        }

        public override string GetAccessToken(AuthenticatorCompletedEventArgs e)
        {
            // Uses the same test as GetUserId, so both values come from the same sign-in.
            return e == null ? _googleAuthentication.GetAccessToken() : base.GetAccessToken(e);
        }
    }
}
