using System;
using System.Collections.Generic;

namespace DRALETO.DTOs.DatabaseDtos {
    /// <summary>
    /// A pregnancy with its due date and babies; FinishedDateUtc is set once it has ended.
    /// </summary>
    public class PregnancyDto : BaseDbObjectDto
    {
        public int UserId { get; set; }
        public DateTime DueDateUtc { get; set; }
        public int ExpectedChildren { get; set; }
        public DateTime? FinishedDateUtc { get; set; }
        public IList<BabyDto> Babies { get; set; } = new List<BabyDto>();
    }
}
