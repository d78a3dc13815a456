/*
 * Survey definition with a validity window, a skippable flag and a title, holding its questions,
 * severity levels, triggers and linked resources as child lists.
 */
using System;
using System.Collections.Generic;
using DRALETO.DTOs.DatabaseDtos;

namespace DRALETO.DTO.DatabaseDtos {
    public class SurveyTemplateDto : TranslationBaseDbObjectDto
    {
        /// <summary>
        /// Both bounds are nullable, so a template can lack a start or end date.
        /// </summary>
        public DateTime? ValidTo { get; set; }
        public DateTime? ValidFrom { get; set; }
        public bool Skippable { get; set; }

        public string Title { get; set; }
        
        public IList<SurveyTemplateQuestionDto> SurveyTemplateQuestions { get; set; }
        public IList<SurveyTemplateSeverityDto> SurveyTemplateSeverities { get; set; }
        public IList<SurveyTemplateTriggerDto> SurveyTemplateTriggers { get; set; }
        public IList<SurveyResourceDto> SurveyResources { get; set; }
    }
}
