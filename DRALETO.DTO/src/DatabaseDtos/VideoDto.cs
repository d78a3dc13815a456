/*
 * One video with a name, its URL, a thumbnail URL and an integer display order.
 */
namespace DRALETO.DTO.DatabaseDtos {
    public class VideoDto : TranslationBaseDbObjectDto
    {
        public string Name { get; set; }
        public string Url { get; set; }
        public string ThumbnailUrl { get; set; }
        public int DisplayOrder { get; set; }
    }
}
