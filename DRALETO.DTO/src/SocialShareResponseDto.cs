namespace DRALETO.DTO {
    /// <summary>
    /// Title and text to share; the results text is a format with one place per baby.
    /// </summary>
    public class SocialShareResponseDto
    {
        public string Title { get; set; }
        public string Message { get; set; }
    }
}
