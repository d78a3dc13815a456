using System;

namespace DRALETO.DTOs.DatabaseDtos {
    /// <summary>
    /// How often and when a user was last shown the daily message with a given OrderNumber.
    /// </summary>
    public class UserDailyMessageHistoryDto : BaseDbObjectDto
    {
        public int UserId { get; set; }
        public int DailyMessageOrderNumber { get; set; }
        public DateTime LastDateShown { get; set; }
        public int NumberOfTimesShown { get; set; }
    }
}
