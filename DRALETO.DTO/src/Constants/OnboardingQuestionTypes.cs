/*
 * Integer codes for the two onboarding question kinds: free text and multiple choice.
 */
namespace DRALETO.DTO.Constants {
    public class OnboardingQuestionTypes
    {
        public const int FreeText = 1;
        public const int MultipleChoice = 2;
    }
}
