using System;
using DRALETO.DTO.DatabaseDtos;

namespace DRALETO.DTO {
    /// <summary>
    /// A survey the user should answer now, with the trigger that asked for it.
    /// </summary>
    public class RequestedSurveyResponseDto
    {
        public SurveyTemplateDto SurveyTemplate { get; set; }
        public Guid SurveyTemplateTriggerId { get; set; }
    }
}
