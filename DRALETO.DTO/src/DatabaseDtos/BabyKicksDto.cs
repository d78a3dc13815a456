using System;

namespace DRALETO.DTOs.DatabaseDtos {
    /// <summary>
    /// The kicks one baby gave in a session; KickTimesJson holds the kick times as a JSON list of dates.
    /// </summary>
    public class BabyKicksDto : BaseDbObjectDto
    {
        public Guid? KickSessionId { get; set; }
        public int BabyIndex { get; set; }
        public string BabyName { get; set; }
        public Guid BabyId { get; set; }
        public int UserId { get; set; }
        public string KickTimesJson { get; set; }
        /// <summary>
        /// Movement strength from 1 to 5.
        /// </summary>
        public int Strength { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }

        /// <summary>
        /// Time from the start of counting to the last kick.
        /// </summary>
        public TimeSpan TotalTime()
        {
            return EndTime - StartTime;
        }
    }
}
