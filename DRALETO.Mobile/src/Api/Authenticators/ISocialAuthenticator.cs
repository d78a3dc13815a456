/*
 * Contract for a social login provider: it supplies a Xamarin.Auth redirect authenticator, then
 * reads the user id, access token and token secret from that authenticator's completion event.
 */
using System.Threading.Tasks;
using Xamarin.Auth;

namespace DRALETO.Mobile.Api.Authenticators
{
    public interface ISocialAuthenticator
    {
        string ProviderName { get; }
        Task<string> GetUserId(AuthenticatorCompletedEventArgs e, string accessToken);
        WebRedirectAuthenticator GetAuthenticator();
        string GetAccessToken(AuthenticatorCompletedEventArgs e);
        string GetAccessTokenSecret(AuthenticatorCompletedEventArgs e);
    }
}
