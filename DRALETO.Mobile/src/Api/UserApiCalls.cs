using System.Net.Http;
using System.Threading.Tasks;
using DRALETO.DTO;
using DRALETO.DTO.DatabaseDtos;
using DRALETO.DTOs;
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Services;

namespace DRALETO.Mobile.Api
{
    /// <summary>
    /// The signed-in user's token, account, details and recent statistics.
    /// </summary>
    public class UserApiCalls : BaseApiCalls
    {
        public UserApiCalls(TelemetryService telemetryService) : base(telemetryService)
        {
        }

        /// <summary>
        /// Trades the current token for a new one with a later expiry.
        /// </summary>
        public Task<MobileAppResult<UserTokenDto>> RefreshToken()
        {
            return Post<UserTokenDto>("api/user/refreshtoken");
        }

        /// <summary>
        /// Message tells until when the token is accepted, or why it is not.
        /// </summary>
        public Task<MobileAppResult> ValidateToken()
        {
            return Send(HttpMethod.Get, "api/user/validatetoken");
        }

        /// <summary>
        /// ContactInformation is null until the user has given it.
        /// </summary>
        public Task<MobileAppResult<UserDemographicsDto>> GetDemographics()
        {
            return Get<UserDemographicsDto>($"api/user/demographics?language={Language}");
        }

        public Task<MobileAppResult> SaveDemographics(UserDemographicsDto demographics)
        {
            return Post("api/user/demographics", demographics);
        }

        public Task<MobileAppResult> ChangePassword(string password, string confirmPassword)
        {
            return Post("api/user/changepassword", new { Password = password, ConfirmPassword = confirmPassword });
        }

        public Task<MobileAppResult<bool>> DeleteAccount()
        {
            return Send<bool>(HttpMethod.Delete, "api/user");
        }

        /// <summary>
        /// The statistics and latest sessions of each active pregnancy.
        /// </summary>
        public Task<MobileAppResult<RecentUserStatsDto>> GetRecentUserStats()
        {
            return Get<RecentUserStatsDto>("api/user/recentstats");
        }
    }
}
