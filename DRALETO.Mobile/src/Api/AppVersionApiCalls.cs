using System.Threading.Tasks;
using DRALETO.DTO;
using DRALETO.DTOs;
using DRALETO.Mobile.Services;

namespace DRALETO.Mobile.Api
{
    public class AppVersionApiCalls : BaseApiCalls
    {
        public AppVersionApiCalls(TelemetryService telemetryService) : base(telemetryService)
        {
        }

        /// <summary>
        /// Data is an AppVersionStatus: 1 latest, 2 an update is available, 3 retired.
        /// </summary>
        public Task<MobileAppResult<int>> CheckAppVersion(AppVersionRequestDto request)
        {
            return Post<int>("api/appversion/check", request);
        }
    }
}
