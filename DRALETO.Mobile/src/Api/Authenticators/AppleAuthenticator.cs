using DRALETO.Mobile.Services;
using Xamarin.Auth;

namespace DRALETO.Mobile.Api.Authenticators
{
    /// <summary>
    /// Sign in with Apple; Apple has no user-info endpoint, so the account's Username is the user
    /// id Apple gives, and its identity token stands for the access token.
    /// </summary>
    public class AppleAuthenticator : OAuth2SocialAuthenticator
    {
        public override string ProviderName => "Apple";

        public AppleAuthenticator(TelemetryService telemetryService) : base(telemetryService)
        {
        }

        public override WebRedirectAuthenticator GetAuthenticator()
        {
            return CreateAuthenticator("YOUR_APPLE_SERVICE_ID", "name email",
                "https://appleid.apple.com/auth/authorize",
                "https://www.babymovement.example/signin-apple",
                "https://appleid.apple.com/auth/token");
        }

        public override string GetAccessToken(AuthenticatorCompletedEventArgs e)
        {
            return e.Account.Properties["id_token"];
        }
    }
}
