using System;
using System.Net.Http;
using System.Threading.Tasks;
using DRALETO.Mobile.Services;
using Newtonsoft.Json.Linq;
using Xamarin.Auth;

namespace DRALETO.Mobile.Api.Authenticators
{
    /// <summary>
    /// Sign-in over OAuth 2.0: the token is read from the account Xamarin.Auth fills in, and the
    /// user id is the account's Username, which the provider's user-info endpoint gives.
    /// </summary>
    public abstract class OAuth2SocialAuthenticator : BaseApiCalls, ISocialAuthenticator
    {
        protected OAuth2SocialAuthenticator(TelemetryService telemetryService) : base(telemetryService)
        {
        }

        public abstract string ProviderName { get; }

        public abstract WebRedirectAuthenticator GetAuthenticator();

        public virtual Task<string> GetUserId(AuthenticatorCompletedEventArgs e, string accessToken)
        {
            return Task.FromResult(e.Account.Username);
        }

        public virtual string GetAccessToken(AuthenticatorCompletedEventArgs e)
        {
            return e.Account.Properties["access_token"];
        }

        /// <summary>
        /// OAuth 2.0 has no token secret.
        /// </summary>
        public string GetAccessTokenSecret(AuthenticatorCompletedEventArgs e)
        {
            return null;
        }

        /// <summary>
        /// An authorization-code sign-in; with a userInfoUrl the account is named by the "id" that
        /// endpoint answers with.
        /// </summary>
        protected WebRedirectAuthenticator CreateAuthenticator(string clientId, string scope, string authorizeUrl, string redirectUrl, string accessTokenUrl, string userInfoUrl = null)
        {
            return new OAuth2Authenticator(clientId, null, scope, new Uri(authorizeUrl), new Uri(redirectUrl), new Uri(accessTokenUrl),
                userInfoUrl == null ? null : (GetUsernameAsyncFunc)(async properties =>
                    (await Send<JObject>(HttpMethod.Get, userInfoUrl, bearerToken: properties["access_token"])).Data?["id"]?.ToString()));
        }
    }
}
