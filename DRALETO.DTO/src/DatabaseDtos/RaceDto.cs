/*
 * Race entry with an integer id, unlike the Guid-keyed records, and an optional display order.
 */
namespace DRALETO.DTO.DatabaseDtos {
    public class RaceDto
    {
        public int Id { get; set; }
        public string Language { get; set; }
        public int? DisplayOrder { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Returns Name as the entry's string form.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
