using System.Collections.Generic;
using DRALETO.DTO.DatabaseDtos;

namespace DRALETO.DTO {
    /// <summary>
    /// The onboarding questions in the requested language.
    /// </summary>
    public class OnboardingQuestionsResponseDto
    {
        public IList<OnboardingQuestionDto> OnboardingQuestions { get; set; } = new List<OnboardingQuestionDto>();
    }
}
