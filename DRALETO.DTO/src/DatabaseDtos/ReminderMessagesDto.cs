namespace DRALETO.DTOs.DatabaseDtos {
    /// <summary>
    /// Title and text of a reminder notification in one language.
    /// </summary>
    public class ReminderMessagesDto : BaseDbObjectDto
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string Language { get; set; }
    }
}
