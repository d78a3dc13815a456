using System;
using System.Collections.Generic;
using DRALETO.DTOs.DatabaseDtos;

namespace DRALETO.DTO {
    /// <summary>
    /// A pregnancy with the averages of each baby and the latest kick sessions.
    /// </summary>
    public class PregnancyStatsDto
    {
        public Guid PregnancyId { get; set; }
        public DateTime DueDateUtc { get; set; }
        public DateTime? FinishedDateUtc { get; set; }
        public IList<BabyStatsDto> BabyStats { get; set; } = new List<BabyStatsDto>();
        public IList<KickSessionDto> RecentKickSessions { get; set; } = new List<KickSessionDto>();
    }
}
