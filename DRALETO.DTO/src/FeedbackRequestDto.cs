namespace DRALETO.DTO {
    /// <summary>
    /// Feedback sent from the app; Email is only asked of a user who is not signed in.
    /// </summary>
    public class FeedbackRequestDto
    {
        public string Email { get; set; }
        public string Feedback { get; set; }
    }
}
