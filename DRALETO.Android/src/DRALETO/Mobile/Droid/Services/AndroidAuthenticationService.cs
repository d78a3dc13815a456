using System;
using Android.App;
using Android.Content;
using Xamarin.Auth;
using Xamarin.Auth.Presenters;

namespace DRALETO.Mobile.Droid.Services
{
    /// <summary>
    /// Signs in with a provider's OAuth2 screen and keeps the account's access token and user id
    /// until sign-out.
    /// </summary>
    public abstract class AndroidAuthenticationService
    {
        private string _accessToken;
        private string _userId;

        public string GetAccessToken() => _accessToken;

        public string GetUserId() => _userId;

        public void SignOut()
        {
            _accessToken = null;
            _userId = null;
        }

        /// <summary>
        /// A result that reaches the activity instead of the sign-in screen is a failed sign-in
        /// unless it is OK.
        /// </summary>
        public void HandleResult(Result result, Intent intent)
        {
            if (result != Result.Ok)
            {
                Failed();
            }
        }

        protected void SignIn(string clientId, string scope, string authorizeUrl, string redirectUrl)
        {
            var authenticator = new OAuth2Authenticator(clientId, scope, new Uri(authorizeUrl), new Uri(redirectUrl));
            authenticator.Completed += (s, e) =>
            {
                if (!e.IsAuthenticated)
                {
                    Failed();
                    return;
                }

                e.Account.Properties.TryGetValue("access_token", out _accessToken);
                e.Account.Properties.TryGetValue("user_id", out _userId);
                SignedIn();
            };
            authenticator.Error += (s, e) => Failed();
            new OAuthLoginPresenter().Login(authenticator);
        }

        protected abstract void SignedIn();

        protected abstract void Failed();
    }
}
