/*
 * Pairs a survey trigger type id with its name.
 */
namespace DRALETO.DTO.DatabaseDtos {
    public class SurveyTriggerTypeDto
    {
        public int SurveyTriggerTypeId { get; set; }
        public string Name { get; set; }
    }
}
