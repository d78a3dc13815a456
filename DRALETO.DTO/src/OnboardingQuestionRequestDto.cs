namespace DRALETO.DTO {
    /// <summary>
    /// Asks for the onboarding questions in a language.
    /// </summary>
    public class OnboardingQuestionRequestDto
    {
        public string Language { get; set; }
    }
}
