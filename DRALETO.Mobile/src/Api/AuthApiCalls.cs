using System.Threading.Tasks;
using DRALETO.DTO;
using DRALETO.DTOs;
using DRALETO.Mobile.Services;

namespace DRALETO.Mobile.Api
{
    /// <summary>
    /// Sign-up and sign-in; each success answers with the user id and the token for later calls.
    /// </summary>
    public class AuthApiCalls : BaseApiCalls
    {
        public AuthApiCalls(TelemetryService telemetryService) : base(telemetryService)
        {
        }

        public Task<MobileAppResult<LoginSuccessDto>> LoginEmailAccount(string email, string password)
        {
            return Post<LoginSuccessDto>("api/auth/login", new { Email = email, Password = password });
        }

        public Task<MobileAppResult<LoginSuccessDto>> CreateEmailAccount(string username, string password)
        {
            return Post<LoginSuccessDto>("api/auth/register", new { Email = username, Password = password });
        }

        /// <summary>
        /// Signs in with an account a sign-in provider vouched for.
        /// </summary>
        public Task<MobileAppResult<LoginSuccessDto>> LoginOAuthAccount(string provider, string providerUserId, string accessToken, string accessTokenSecret)
        {
            return Post<LoginSuccessDto>("api/auth/oauth", new { Provider = provider, ProviderUserId = providerUserId, AccessToken = accessToken, AccessTokenSecret = accessTokenSecret });
        }

        public Task<MobileAppResult> ForgotPassword(string email)
        {
            return Post("api/auth/forgotpassword", new { Email = email });
        }
    }
}
