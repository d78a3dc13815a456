using System.Threading.Tasks;
using DRALETO.DTO;
using DRALETO.DTOs;
using DRALETO.Mobile.Services;

namespace DRALETO.Mobile.Api
{
    /// <summary>
    /// Texts to share the app or a session's results.
    /// </summary>
    public class SocialShareApiCalls : BaseApiCalls
    {
        public SocialShareApiCalls(TelemetryService telemetryService) : base(telemetryService)
        {
        }

        public Task<MobileAppResult<SocialShareResponseDto>> GetAppShare(string language)
        {
            return Get<SocialShareResponseDto>($"api/socialshare/app?language={language}");
        }

        /// <summary>
        /// The Message is a format with at most one place for each of the kickCount babies.
        /// </summary>
        public Task<MobileAppResult<SocialShareResponseDto>> GetResultsShare(int kickCount, string language)
        {
            return Get<SocialShareResponseDto>($"api/socialshare/results?kickCount={kickCount}&language={language}");
        }
    }
}
