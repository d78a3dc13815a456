/*
 * One severity level of a survey template, identified by Level, with the resources linked to that
 * level.
 */
using System;
using System.Collections.Generic;
using DRALETO.DTO.DatabaseDtos;

namespace DRALETO.DTO.DatabaseDtos {
    public class SurveyTemplateSeverityDto : TranslationBaseDbObjectDto
    {
        public Guid SurveyTemplateId { get; set; }
        public int Level { get; set; }
        public IList<SurveyResourceDto> SurveyResources { get; set; }
    }
}
