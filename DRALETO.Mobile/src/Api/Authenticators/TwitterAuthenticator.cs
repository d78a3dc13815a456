/*
 * Builds an OAuth 1.0a Xamarin.Auth authenticator for Twitter. Once the flow completes, it reads
 * the user id, access token and token secret from the returned account's properties under fixed
 * keys.
 */
using System;
using Xamarin.Auth;
using System.Threading.Tasks;
using DRALETO.Mobile.Services;
namespace DRALETO.Mobile.Api.Authenticators
{
    public class TwitterAuthenticator : BaseApiCalls, ISocialAuthenticator
    {
        public string ProviderName => "Twitter";

        public TwitterAuthenticator(TelemetryService telemetryService) : base(telemetryService)
        {
        }
        public WebRedirectAuthenticator GetAuthenticator()
        {
            // Xamarin.Auth treats navigation to this address as the end of the web flow.
            var callbackUrl = new Uri("http://mobile.twitter.com/home");

            var authenticator = new OAuth1Authenticator(
                consumerKey: "YOUR_TWITTER_CONSUMER_KEY",
                consumerSecret: "YOUR_TWITTER_CONSUMER_SECRET",
                requestTokenUrl: new Uri("https://api.twitter.com/oauth/request_token"),
                authorizeUrl: new Uri("https://api.twitter.com/oauth/authorize"),
                accessTokenUrl: new Uri("https://api.twitter.com/oauth/access_token"),
                callbackUrl: callbackUrl);

            return authenticator;
        }
        /// <summary>
        /// Reads the id from the account properties filled in by the access-token exchange. If the
        /// key is absent, the dictionary indexer throws KeyNotFoundException.
        /// </summary>
        public async Task<string> GetUserId(AuthenticatorCompletedEventArgs e, string accessToken)
        {
            return e.Account.Properties["user_id"];
        }
        public string GetAccessToken(AuthenticatorCompletedEventArgs e)
        {
            return e.Account.Properties["oauth_token"]; 
        }

        /// <summary>
        /// OAuth 1.0a signs later requests with both the token and this secret, so callers need the
        /// pair.
        /// </summary>
        public string GetAccessTokenSecret(AuthenticatorCompletedEventArgs e)
        {
            return e.Account.Properties["oauth_token_secret"];
        }
    }
}
