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
    /// The signed-in user's kick sessions.
    /// </summary>
    public class KickSessionApiCalls : BaseApiCalls
    {
        public KickSessionApiCalls(TelemetryService telemetryService) : base(telemetryService)
        {
        }

        /// <summary>
        /// The next page of a pregnancy's sessions, newest first, after the loaded ones; a
        /// negative loaded count means none.
        /// </summary>
        public Task<MobileAppResult<KickSessionsResponseDto>> GetKickSessions(Guid pregnancyId, int loaded, int take = 20)
        {
            return Get<KickSessionsResponseDto>($"api/kicksessions?pregnancyId={pregnancyId}&skip={Math.Max(loaded, 0)}&take={take}");
        }

        /// <summary>
        /// Creates the session or updates the one with the same Id.
        /// </summary>
        public Task<MobileAppResult<KickSessionDto>> SaveKickSession(KickSessionDto kickSession)
        {
            return Post<KickSessionDto>("api/kicksessions", kickSession);
        }

        public Task<MobileAppResult> DeleteKickSession(Guid id)
        {
            return Send(HttpMethod.Delete, $"api/kicksessions/{id}");
        }

        /// <summary>
        /// Saves every session given and answers with the stored copies.
        /// </summary>
        public Task<MobileAppResult<IList<KickSessionDto>>> SyncKickSessions(IList<KickSessionDto> kickSessions)
        {
            return Post<IList<KickSessionDto>>("api/kicksessions/sync", kickSessions);
        }
    }
}
