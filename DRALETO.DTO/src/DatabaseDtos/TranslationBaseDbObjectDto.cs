/*
 * Base for translated records: adds a culture code and text to the shared base fields.
 */
using DRALETO.DTOs.DatabaseDtos;

namespace DRALETO.DTO.DatabaseDtos {
    public class TranslationBaseDbObjectDto : BaseDbObjectDto
    {
        public string CultureCode { get; set; }
        public string Text { get; set; }
    }
}
