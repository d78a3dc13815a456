/*
 * Trigger attached to a survey template, made of a type code, an integer Value and a name.
 */
using System;
using DRALETO.DTOs.DatabaseDtos;

namespace DRALETO.DTO.DatabaseDtos {
    public class SurveyTemplateTriggerDto : BaseDbObjectDto
    {
        public Guid SurveyTemplateId { get; set; }
        public int SurveyTriggerTypeId { get; set; }
        public int Value { get; set; }

        public string Name { get; set; }
    }
}
