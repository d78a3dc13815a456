/*
 * One onboarding question with translated text, its position via Order, an integer type code,
 * required and active flags, and its list of answer options.
 */
using System.Collections.Generic;
using DRALETO.DTOs.DatabaseDtos;

namespace DRALETO.DTO.DatabaseDtos {
    public class OnboardingQuestionDto : TranslationBaseDbObjectDto
    {
        public int Order { get; set; }
        public int OnboardingQuestionTypeId { get; set; }
        public bool IsRequired { get; set; }
        public bool IsActive { get; set; }

        public IList<OnboardingQuestionOptionDto> OnboardingQuestionOptions { get; set; }
    }
}
