using DRALETO.DTOs.DatabaseDtos;

namespace DRALETO.DTO.DatabaseDtos {
    /// <summary>
    /// A frequently asked question with its answer in one language.
    /// </summary>
    public class FaqDto : BaseDbObjectDto
    {
        public string QuestionText { get; set; }
        public string AnswerText { get; set; }
        public string Language { get; set; }
    }
}
