using System;
using System.Collections.Generic;

namespace DRALETO.DTOs.DatabaseDtos {
    /// <summary>
    /// One counting session with the kicks of each baby; PregnancyId stays null until the session is linked to a pregnancy.
    /// </summary>
    public class KickSessionDto : BaseDbObjectDto
    {
        public int UserId { get; set; }
        public Guid? PregnancyId { get; set; }
        /// <summary>
        /// When the session started, in UTC.
        /// </summary>
        public DateTime SessionTime { get; set; }
        public string Notes { get; set; }
        public IList<BabyKicksDto> BabyKicks { get; set; } = new List<BabyKicksDto>();
    }
}
