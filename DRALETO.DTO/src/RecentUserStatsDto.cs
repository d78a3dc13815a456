using System.Collections.Generic;

namespace DRALETO.DTO {
    /// <summary>
    /// The statistics of each active pregnancy of a user.
    /// </summary>
    public class RecentUserStatsDto
    {
        public IList<PregnancyStatsDto> PregnancyStats { get; set; } = new List<PregnancyStatsDto>();
    }
}
