/*
 * Fetches the partner list with one GET through the inherited Get helper, in the language carried
 * by the request.
 */
using System.Threading.Tasks;
using DRALETO.DTO;
using DRALETO.DTOs;
using DRALETO.Mobile.Services;

namespace DRALETO.Mobile.Api
{
    public class PartnerApiCalls : BaseApiCalls
    {
        public PartnerApiCalls(TelemetryService telemetryService) : base(telemetryService)
        {
        }

        public Task<MobileAppResult<PartnersResponseDto>> GetPartners(PartnerRequestDto request)
        {
            return Get<PartnersResponseDto>($"api/partners?language={request.Language}");
        }
    }
}
