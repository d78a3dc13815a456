/*
 * One completed survey by a user for a pregnancy, recording template, culture, the trigger that
 * led to it, completion time and answers.
 */
using System;
using System.Collections.Generic;
using DRALETO.DTOs.DatabaseDtos;

namespace DRALETO.DTO.DatabaseDtos {
    public class SurveyResponseDto : BaseDbObjectDto
    {
        public Guid SurveyTemplateId { get; set; }
        public int UserId { get; set; }
        public Guid PregnancyId { get; set; }
        public string CultureCode { get; set; }
        public Guid SurveyTemplateTriggerId { get; set; }
        /// <summary>
        /// Not nullable, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime DateCompleted { get; set; }

        public IList<SurveyResponseAnswerDto> SurveyResponseAnswers { get; set; }
    }
}
