/*
 * One answer option of a survey question, with order, a severity number and a user-text flag.
 */
using System;

namespace DRALETO.DTO.DatabaseDtos {
    public class SurveyTemplateQuestionOptionDto : TranslationBaseDbObjectDto
    {
        public Guid SurveyTemplateQuestionId { get; set; }
        /// <summary>
        /// Null when the option names no following question.
        /// </summary>
        public Guid? NextQuestionId { get; set; }
        public int Order { get; set; }
        public int Severity { get; set; }
        public bool AllowUserText { get; set; }
    }
}
