namespace DRALETO.DTO {
    /// <summary>
    /// Kinds of onboarding question; the values are those of OnboardingQuestionTypes.
    /// </summary>
    public enum OnboardingQuestionType
    {
        FreeText = 1,
        MultipleChoice = 2
    }
}
