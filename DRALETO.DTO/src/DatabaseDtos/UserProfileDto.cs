namespace DRALETO.DTOs.DatabaseDtos {
    /// <summary>
    /// The user's name as the server knows it.
    /// </summary>
    public class UserProfileDto
    {
        public int UserId { get; set; }
        public string UserName { get; set; }
    }
}
