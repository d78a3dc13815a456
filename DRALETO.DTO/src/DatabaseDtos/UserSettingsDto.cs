namespace DRALETO.DTOs.DatabaseDtos {
    /// <summary>
    /// A user's language and communication choices.
    /// </summary>
    public class UserSettingsDto
    {
        public int UserId { get; set; }
        public string Language { get; set; }
        public bool EmailOptIn { get; set; }
        /// <summary>
        /// Null, as the contact info form sends it, leaves the stored choice as it is.
        /// </summary>
        public bool? ResearchOptIn { get; set; }
    }
}
