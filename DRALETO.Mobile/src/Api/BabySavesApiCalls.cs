/*
 * Fetches all baby-save stories, or one by id, through the shared GET path, with each request
 * giving the current app language in the query string.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DRALETO.DTO;
using DRALETO.DTOs;
using DRALETO.Mobile.Services;

namespace DRALETO.Mobile.Api
{
    /// <summary>
    /// Baby-save stories in the app language.
    /// </summary>
    public class BabySavesApiCalls : BaseApiCalls
    {
        public BabySavesApiCalls(TelemetryService telemetryService) : base(telemetryService)
        {
        }

        public Task<MobileAppResult<IList<BabySaveStoryDto>>> GetBabySaves()
        {
            return Get<IList<BabySaveStoryDto>>($"api/babysaves?language={Language}");
        }

        public Task<MobileAppResult<BabySaveStoryDto>> GetBabySave(BabySaveStoryRequestDto request)
        {
            // request is read before Get runs, so a null request throws here instead of becoming a
            // Fail result.
            return Get<BabySaveStoryDto>($"api/babysaves/{request.BabySaveStoryId}?language={Language}");
        }
    }
}
