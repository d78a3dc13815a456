using System.Collections.Generic;
using DRALETO.DTO.DatabaseDtos;

namespace DRALETO.DTO {
    /// <summary>
    /// The video categories, each with its videos, in the requested language.
    /// </summary>
    public class VideosResponseDto
    {
        public IList<VideoCategoryTypeDto> VideoCategoryTypes { get; set; } = new List<VideoCategoryTypeDto>();
    }
}
