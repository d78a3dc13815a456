/*
 * Fetches the video catalogue with one GET through the inherited Get helper, using the language
 * carried in the request instead of the inherited Language property.
 */
using System.Threading.Tasks;
using DRALETO.DTO;
using DRALETO.DTOs;
using DRALETO.Mobile.Services;

namespace DRALETO.Mobile.Api
{
    public class VideoApiCalls : BaseApiCalls
    {
        public VideoApiCalls(TelemetryService telemetryService) : base(telemetryService)
        {
        }

        /// <summary>
        /// The video categories, each with its videos.
        /// </summary>
        public Task<MobileAppResult<VideosResponseDto>> GetVideos(VideoRequestDto request)
        {
            return Get<VideosResponseDto>($"api/videos?language={request.Language}");
        }
    }
}
