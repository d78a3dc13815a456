using System.Threading.Tasks;
using Xamarin.Forms;
using System;
using DRALETO.Services.GoogleAuth;

namespace DRALETO.Mobile.Services
{
    /// <summary>
    /// Authenticate against Google specific WebAPI, and get the AccessToken.
    /// </summary>
    public interface IGoogleAuthenticationService
    {
        Task<string> Authenticate();

        void SignOut();
        string GetUserId();
        string GetAccessToken();

        /// <summary>
        /// OnLogin carries the full Google result with its user, unlike the Facebook service's
        /// string handler.
        /// </summary>
        event EventHandler<GoogleClientResultEventArgs<GoogleUser>> OnLogin;
        event EventHandler OnError;
    }
}
