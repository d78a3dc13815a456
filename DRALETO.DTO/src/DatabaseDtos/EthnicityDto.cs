/*
 * Ethnicity entry that adds a name and a language to the shared base record.
 */
using DRALETO.DTOs.DatabaseDtos;

namespace DRALETO.DTO.DatabaseDtos {
    public class EthnicityDto : BaseDbObjectDto {
        public string Name { get; set; }
        public string Language { get; set; }

        /// <summary>
        /// Returns Name, so the string form of an entry is its name, or null when Name is unset.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
