/*
 * Fetches the resource list with one GET through the inherited Get helper; only the request's
 * Language field is read and sent as the query.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DRALETO.DTO;
using DRALETO.DTO.DatabaseDtos;
using DRALETO.DTOs;
using DRALETO.Mobile.Services;

namespace DRALETO.Mobile.Api
{
    public class ResourceApiCalls : BaseApiCalls
    {
        public ResourceApiCalls(TelemetryService telemetryService) : base(telemetryService)
        {
        }

        public Task<MobileAppResult<IList<ResourceDto>>> GetResources(ResourceRequestDto request)
        {
            return Get<IList<ResourceDto>>($"api/resources?language={request.Language}");
        }
    }
}
