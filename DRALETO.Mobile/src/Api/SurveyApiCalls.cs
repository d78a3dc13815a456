using System.Threading.Tasks;
using DRALETO.DTO;
using DRALETO.DTOs;
using DRALETO.Mobile.Services;

namespace DRALETO.Mobile.Api
{
    public class SurveyApiCalls : BaseApiCalls
    {
        public SurveyApiCalls(TelemetryService telemetryService) : base(telemetryService)
        {
        }

        /// <summary>
        /// Data is the first survey due for the pregnancy under one of the trigger types, or null.
        /// </summary>
        public Task<MobileAppResult<RequestedSurveyResponseDto>> GetSurveys(SurveyRequestDto request)
        {
            return Post<RequestedSurveyResponseDto>($"api/surveys/requested?language={Language}", request);
        }

        public Task<MobileAppResult> SaveSurveyResponses(SyncSurveyResponseDto responses)
        {
            return Post("api/surveys/responses", responses);
        }
    }
}
