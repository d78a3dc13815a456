using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using DRALETO.DTO;
using DRALETO.DTOs;
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Services;

namespace DRALETO.Mobile.Api
{
    /// <summary>
    /// The signed-in user's pregnancies and their statistics.
    /// </summary>
    public class PregnancyApiCalls : BaseApiCalls
    {
        public PregnancyApiCalls(TelemetryService telemetryService) : base(telemetryService)
        {
        }

        public Task<MobileAppResult<IList<PregnancyDto>>> GetPregnancies()
        {
            return Get<IList<PregnancyDto>>("api/pregnancies");
        }

        /// <summary>
        /// Creates the pregnancy or updates the one with the same Id.
        /// </summary>
        public Task<MobileAppResult<PregnancyStatsDto>> SavePregnancy(PregnancyDto pregnancy)
        {
            return Post<PregnancyStatsDto>("api/pregnancies", pregnancy);
        }

        /// <summary>
        /// Deletes the pregnancy with its kick sessions.
        /// </summary>
        public Task<MobileAppResult> DeletePregnancy(Guid id)
        {
            return Send(HttpMethod.Delete, $"api/pregnancies/{id}");
        }

        public Task<MobileAppResult<PregnancyStatsDto>> GetPregnancyStats(Guid id)
        {
            return Get<PregnancyStatsDto>($"api/pregnancies/{id}/stats");
        }

        /// <summary>
        /// Data is the end-of-pregnancy survey still to answer, or null.
        /// </summary>
        public Task<MobileAppResult<RequestedSurveyResponseDto>> FinishPregnancy(Guid id)
        {
            return Post<RequestedSurveyResponseDto>($"api/pregnancies/{id}/finish?language={Language}");
        }

        public Task<MobileAppResult<PregnancyStatsDto>> ReactivatePregnancy(Guid id)
        {
            return Post<PregnancyStatsDto>($"api/pregnancies/{id}/reactivate");
        }
    }
}
