/*
 * One answer option of an onboarding question, linked by OnboardingQuestionId, with order and
 * user-text flag.
 */
using System;

namespace DRALETO.DTO.DatabaseDtos
{
    public class OnboardingQuestionOptionDto : TranslationBaseDbObjectDto
    {
        public Guid OnboardingQuestionId { get; set; }
        public int Order { get; set; }
        public bool AllowUserText { get; set; }
    }

}
