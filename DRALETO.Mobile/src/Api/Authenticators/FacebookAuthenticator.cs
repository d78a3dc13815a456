/*
 * Gives the shared OAuth2 sign-in Facebook's addresses but takes the token and user id from the
 * injected platform Facebook service, not from the completed account. That service must therefore
 * have finished its own sign-in before either value is read.
 */
using System.Threading.Tasks;
using DRALETO.Mobile.Services;
using Xamarin.Auth;

namespace DRALETO.Mobile.Api.Authenticators
{
    /// <summary>
    /// Facebook sign-in completes in the platform's Facebook service, so the token and user id
    /// come from there and the event args are not read.
    /// </summary>
    public class FacebookAuthenticator : OAuth2SocialAuthenticator
    {
        private readonly IFacebookAuthenticationService _facebookAuthentication;

        public override string ProviderName => "Facebook";

        public FacebookAuthenticator(IFacebookAuthenticationService facebookAuthentication, TelemetryService telemetryService) : base(telemetryService)
        {
            _facebookAuthentication = facebookAuthentication;
        }

        public override WebRedirectAuthenticator GetAuthenticator()
        {
            return CreateAuthenticator("YOUR_FACEBOOK_APP_ID", "email",
                "https://www.facebook.com/dialog/oauth",
                "https://www.facebook.com/connect/login_success.html",
                "https://graph.facebook.com/oauth/access_token",
                "https://graph.facebook.com/me");
        }

        public override Task<string> GetUserId(AuthenticatorCompletedEventArgs e, string accessToken)
        {
            // Every user id lookup also records a Facebook connection in telemetry.
            _telemetryService.ConnectedWithFacebook();
            // Neither e nor accessToken is read, so a null e is accepted and the id is whatever
            // the platform service holds.
            return Task.FromResult(_facebookAuthentication.GetUserId());
        }

        public override string GetAccessToken(AuthenticatorCompletedEventArgs e)
        {
            return _facebookAuthentication.GetAccessToken();
        }
    }
}
