/*
 * One user's answer to one onboarding question.
 */
using System;
using DRALETO.DTOs.DatabaseDtos;

namespace DRALETO.DTO.DatabaseDtos {
    public class OnboardingQuestionResponseDto : BaseDbObjectDto
    {
        public int UserId { get; set; }
        public Guid OnboardingQuestionId { get; set; }
        /// <summary>
        /// Nullable, so a response can be stored with no option chosen, holding only UserText.
        /// </summary>
        public Guid? OnboardingQuestionOptionId { get; set; }
        public string UserText { get; set; }
    }
}
