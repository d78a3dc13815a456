/*
 * Partner entry with logo and website links, a subtitle and description, plus inherited
 * translation fields.
 */
namespace DRALETO.DTO.DatabaseDtos
{
    public class PartnerDto : TranslationBaseDbObjectDto
    {
        public string LogoUrl { get; set; }
        public string Subtitle { get; set; }
        public string Description { get; set; }
        public string WebsiteUrl { get; set; }
    }
}
