using DRALETO.Mobile.Services;
using Xamarin.Auth;

namespace DRALETO.Mobile.Api.Authenticators
{
    /// <summary>
    /// Microsoft account sign-in through the Microsoft identity platform; the user id is the
    /// Graph profile's id.
    /// </summary>
    public class MicrosoftAuthenticator : OAuth2SocialAuthenticator
    {
        public override string ProviderName => "Microsoft";

        public MicrosoftAuthenticator(TelemetryService telemetryService) : base(telemetryService)
        {
        }

        public override WebRedirectAuthenticator GetAuthenticator()
        {
            return CreateAuthenticator("YOUR_MICROSOFT_CLIENT_ID", "User.Read",
                "https://login.microsoftonline.com/common/oauth2/v2.0/authorize",
                "https://login.microsoftonline.com/common/oauth2/nativeclient",
                "https://login.microsoftonline.com/common/oauth2/v2.0/token",
                "https://graph.microsoft.com/v1.0/me");
        }
    }
}
