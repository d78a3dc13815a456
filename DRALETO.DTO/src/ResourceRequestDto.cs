namespace DRALETO.DTO {
    /// <summary>
    /// Asks for the support resources in a language for a user.
    /// </summary>
    public class ResourceRequestDto
    {
        public string Language { get; set; }
        public int UserId { get; set; }
    }
}
