using System.Collections.Generic;
using DRALETO.DTO.DatabaseDtos;

namespace DRALETO.DTO {
    /// <summary>
    /// A user's answered surveys sent to the server.
    /// </summary>
    public class SyncSurveyResponseDto
    {
        public int UserId { get; set; }
        public IList<SurveyResponseDto> SurveyResponses { get; set; } = new List<SurveyResponseDto>();
    }
}
