using System.Collections.Generic;
using DRALETO.DTOs.DatabaseDtos;

namespace DRALETO.DTO {
    /// <summary>
    /// A page of a pregnancy's kick sessions, newest first, with the count of all of them.
    /// </summary>
    public class KickSessionsResponseDto
    {
        public int TotalNumberOfSessions { get; set; }
        public IList<KickSessionDto> KickSessions { get; set; } = new List<KickSessionDto>();
    }
}
