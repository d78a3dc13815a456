/*
 * One question in a survey template, placed by Order, with its answer options; SurveyTemplateId
 * points back to the template.
 */
using System;
using System.Collections.Generic;
using DRALETO.DTO.DatabaseDtos;

namespace DRALETO.DTO.DatabaseDtos {
    public class SurveyTemplateQuestionDto : TranslationBaseDbObjectDto
    {
        public Guid SurveyTemplateId { get; set; }
        public int Order { get; set; }
        public IList<SurveyTemplateQuestionOptionDto> SurveyTemplateQuestionOptions { get; set; }
    }
}
