namespace DRALETO.DTO {
    /// <summary>
    /// A story of a baby saved because its parent noticed a change in movements.
    /// </summary>
    public class BabySaveStoryDto : DRALETO.DTOs.DatabaseDtos.BaseDbObjectDto
    {
        public string BabyName { get; set; }
        public string ImageUrl { get; set; }
        public string Story { get; set; }
        public string Language { get; set; }
    }
}
