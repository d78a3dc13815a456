/*
 * One answer within a survey response, tying it to a question and a chosen option.
 */
using System;
using DRALETO.DTOs.DatabaseDtos;

namespace DRALETO.DTO.DatabaseDtos
{
    public class SurveyResponseAnswerDto : BaseDbObjectDto
    {
        public Guid SurveyResponseId { get; set; }
        public Guid SurveyTemplateQuestionId { get; set; }
        /// <summary>
        /// Not nullable, unlike the onboarding response option id, so an unset value reads as
        /// Guid.Empty.
        /// </summary>
        public Guid SurveyTemplateQuestionOptionId { get; set; }
        public string UserText { get; set; }
    }
}
