namespace DRALETO.DTO {
    /// <summary>
    /// Asks for the partner organisations in a language.
    /// </summary>
    public class PartnerRequestDto
    {
        public string Language { get; set; }
    }
}
