using System;
using System.Collections.Generic;

namespace DRALETO.DTO {
    /// <summary>
    /// Asks whether a survey is due for a pregnancy for any of the given trigger types.
    /// </summary>
    public class SurveyRequestDto
    {
        public Guid PregnancyId { get; set; }
        public IList<int> SurveyTemplateTriggers { get; set; } = new List<int>();
    }
}
