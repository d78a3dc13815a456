// Stand-in for Xamarin.Auth and Xamarin.Auth.Presenters: no provider page is shown; the sign-in
// page that would open is written to standard output and the provider's test account signs in.
// Nothing is really authenticated.
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Xamarin.Auth
{
    /// <summary>
    /// Reads the user name from the account's properties once sign-in completes.
    /// </summary>
    public delegate System.Threading.Tasks.Task<string> GetUsernameAsyncFunc(System.Collections.Generic.IDictionary<string, string> accountProperties);

    public class Account
    {
        public Account(string username, IDictionary<string, string> properties)
        {
            Username = username;
            Properties = new Dictionary<string, string>(properties);
        }

        public string Username { get; set; }

        public Dictionary<string, string> Properties { get; }
    }

    public class AuthenticatorCompletedEventArgs : EventArgs
    {
        public AuthenticatorCompletedEventArgs(Account account) => Account = account;

        public bool IsAuthenticated => Account != null;

        public Account Account { get; }
    }

    public class AuthenticatorErrorEventArgs : EventArgs
    {
    }

    public abstract class Authenticator
    {
        public event EventHandler<AuthenticatorCompletedEventArgs> Completed;

#pragma warning disable CS0067 // A test account sign-in never fails.
        public event EventHandler<AuthenticatorErrorEventArgs> Error;
#pragma warning restore CS0067

        /// <summary>
        /// The page the provider's sign-in starts at.
        /// </summary>
        internal abstract Uri SignInUrl { get; }

        /// <summary>
        /// The properties the provider returns for its test account: made-up tokens and a user id
        /// of "test-" and the provider's host.
        /// </summary>
        internal abstract Dictionary<string, string> TestAccountProperties(string userId);

        public void OnSucceeded(Account account) => Completed?.Invoke(this, new AuthenticatorCompletedEventArgs(account));

        internal void SignInTestAccount() => OnSucceeded(new Account("test", TestAccountProperties("test-" + SignInUrl.Host)));
    }

    public abstract class WebRedirectAuthenticator : Authenticator
    {
    }

    public class OAuth1Authenticator : WebRedirectAuthenticator
    {
        private readonly Uri _authorizeUrl;

        public OAuth1Authenticator(string consumerKey, string consumerSecret, Uri requestTokenUrl, Uri authorizeUrl, Uri accessTokenUrl, Uri callbackUrl)
            => _authorizeUrl = authorizeUrl;

        internal override Uri SignInUrl => _authorizeUrl;

        internal override Dictionary<string, string> TestAccountProperties(string userId) => new Dictionary<string, string>
        {
            ["oauth_token"] = Guid.NewGuid().ToString("N"),
            ["oauth_token_secret"] = Guid.NewGuid().ToString("N"),
            ["user_id"] = userId,
            ["screen_name"] = "test"
        };
    }

    public class OAuth2Authenticator : WebRedirectAuthenticator
    {
        private readonly Uri _authorizeUrl;

        public OAuth2Authenticator(string clientId, string scope, Uri authorizeUrl, Uri redirectUrl)
            => _authorizeUrl = authorizeUrl;

        public OAuth2Authenticator(string clientId, string clientSecret, string scope, Uri authorizeUrl, Uri redirectUrl, Uri accessTokenUrl, GetUsernameAsyncFunc getUsernameAsync = null, bool isUsingNativeUI = false)
            => _authorizeUrl = authorizeUrl;

        internal override Uri SignInUrl => _authorizeUrl;

        internal override Dictionary<string, string> TestAccountProperties(string userId) => new Dictionary<string, string>
        {
            ["access_token"] = Guid.NewGuid().ToString("N"),
            ["token_type"] = "bearer",
            ["expires_in"] = "3600",
            ["user_id"] = userId
        };
    }

    public static class CustomTabsConfiguration
    {
        public static string CustomTabsClosingMessage { get; set; }
    }
}

namespace Xamarin.Auth.Presenters
{
    public class OAuthLoginPresenter
    {
        /// <summary>
        /// Writes the page that would open, then completes the authenticator as the test account
        /// half a second later on the main thread, as a user returning from the browser would.
        /// </summary>
        public void Login(Authenticator authenticator)
        {
            Console.WriteLine($"[Browser] sign in at {authenticator.SignInUrl}");
            Device.StartTimer(TimeSpan.FromMilliseconds(500), () =>
            {
                authenticator.SignInTestAccount();
                return false;
            });
        }
    }
}
