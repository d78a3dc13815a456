/*
 * Resource entry with a name, button text, a link and a phone number, plus translation fields.
 */
namespace DRALETO.DTO.DatabaseDtos {
    public class ResourceDto : TranslationBaseDbObjectDto
    {
	    public string Name { get; set; }
	    public string ButtonText { get; set; }
	    public string Link { get; set; }
	    public string PhoneNumber { get; set; }
    }

}
