namespace DRALETO.DTO {
    /// <summary>
    /// Asks for the videos in a language.
    /// </summary>
    public class VideoRequestDto
    {
        public string Language { get; set; }
    }
}
