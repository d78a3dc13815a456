/*
 * Links a resource to a survey template, and to one severity level when SurveyTemplateSeverityId
 * is set, carrying the resource itself.
 */
using System;

namespace DRALETO.DTO.DatabaseDtos {
    public class SurveyResourceDto : TranslationBaseDbObjectDto
    {
        public Guid ResourceId { get; set; }
        public Guid SurveyTemplateId { get; set; }
        public Guid? SurveyTemplateSeverityId { get; set; }
        public ResourceDto Resource { get; set; }
    }

}
