/*
 * Translated video category holding the list of its videos.
 */
using System.Collections.Generic;

namespace DRALETO.DTO.DatabaseDtos {
    public class VideoCategoryTypeDto : TranslationBaseDbObjectDto
    {
        public IList<VideoDto> Videos { get; set; }
    }
}
