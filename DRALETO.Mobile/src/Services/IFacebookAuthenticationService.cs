using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DRALETO.Mobile.Services
{
    /// <summary>
    /// Authenticate against Facebook specific WebAPI, and get the AccessToken.
    /// </summary>
    public interface IFacebookAuthenticationService
    {
        Task<string> Authenticate();

        void SignOut();
        string GetUserId();
        string GetAccessToken();

        /// <summary>
        /// Handlers are passed through setter methods, not events, and the login handler receives a
        /// plain string.
        /// </summary>
        void SetOnError(EventHandler value);
        void SetOnLogin(EventHandler<string> value);
    }
}
