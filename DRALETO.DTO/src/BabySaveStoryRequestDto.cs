using System;

namespace DRALETO.DTO {
    /// <summary>
    /// Asks for one baby-save story.
    /// </summary>
    public class BabySaveStoryRequestDto
    {
        public Guid BabySaveStoryId { get; set; }
    }
}
