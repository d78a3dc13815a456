/*
 * Ties a survey template, by its Guid, to one state name.
 */
using System;
using DRALETO.DTOs.DatabaseDtos;

namespace DRALETO.DTO.DatabaseDtos
{
    public class SurveyRegionDto: BaseDbObjectDto
    {
        public Guid SurveyTemplateId { get; set; }
        public string State { get; set; }
    }


}
