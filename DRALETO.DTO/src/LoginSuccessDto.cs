using DRALETO.DTOs.DatabaseDtos;

namespace DRALETO.DTO {
    /// <summary>
    /// Answer to a successful sign-in: the user and the token for later calls.
    /// </summary>
    public class LoginSuccessDto
    {
        public int UserId { get; set; }
        public UserTokenDto UserToken { get; set; }
    }
}
