using System.Collections.Generic;
using DRALETO.DTO.DatabaseDtos;

namespace DRALETO.DTO {
    /// <summary>
    /// The partner organisations in the requested language.
    /// </summary>
    public class PartnersResponseDto
    {
        public IList<PartnerDto> Partners { get; set; } = new List<PartnerDto>();
    }
}
