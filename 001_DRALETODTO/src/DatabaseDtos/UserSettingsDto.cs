namespace DRALETO.DTOs.DatabaseDtos {
    /// <summary>
    /// A user's language and communication choices.
    /// </summary>
    public class UserSettingsDto
    {
        public int UserId { get; set; }
        public string Language { get; set; }
        public bool EmailOptIn { get; set; }
        public bool ResearchOptIn { get; set; }
    }
}
