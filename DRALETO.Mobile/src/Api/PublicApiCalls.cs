using System.Collections.Generic;
using System.Threading.Tasks;
using DRALETO.DTO;
using DRALETO.DTO.DatabaseDtos;
using DRALETO.DTOs;
using DRALETO.Mobile.Services;

namespace DRALETO.Mobile.Api
{
    /// <summary>
    /// Calls that need no account: lists in the app language, and feedback.
    /// </summary>
    public class PublicApiCalls : BaseApiCalls
    {
        public PublicApiCalls(TelemetryService telemetryService) : base(telemetryService)
        {
        }

        public Task<MobileAppResult<IList<RaceDto>>> GetRaces()
        {
            return Get<IList<RaceDto>>($"api/public/races?language={Language}");
        }

        public Task<MobileAppResult<IList<EthnicityDto>>> GetEthnicities()
        {
            return Get<IList<EthnicityDto>>($"api/public/ethnicities?language={Language}");
        }

        public Task<MobileAppResult<IList<FaqDto>>> GetFaqs()
        {
            return Get<IList<FaqDto>>($"api/public/faq?language={Language}");
        }

        /// <summary>
        /// Sent with the user's token when signed in.
        /// </summary>
        public Task<MobileAppResult> SendFeedback(FeedbackRequestDto feedback)
        {
            return Post("api/public/feedback", feedback);
        }
    }
}
