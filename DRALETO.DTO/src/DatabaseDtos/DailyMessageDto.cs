using System;

namespace DRALETO.DTOs.DatabaseDtos {
    /// <summary>
    /// A tip shown on the home page, either on a date, a number of days before the due date, or in turn by OrderNumber.
    /// </summary>
    public class DailyMessageDto : BaseDbObjectDto
    {
        public string Title { get; set; }
        public string ShortMessage { get; set; }
        public string Message { get; set; }
        public string ActionText { get; set; }
        public string ActionUrl { get; set; }
        public string ImageUrl { get; set; }
        public string DailyMessageType { get; set; }
        public string Language { get; set; }
        public DateTime? ShowOnDate { get; set; }
        public int? ShowOnDaysUntilDueDate { get; set; }
        public bool IsSocialShare { get; set; }
        public bool IsRateApp { get; set; }
        public bool IsOpenBabySaves { get; set; }
        public int OrderNumber { get; set; }
    }
}
