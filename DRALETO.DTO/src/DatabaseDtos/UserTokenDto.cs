using System;

namespace DRALETO.DTOs.DatabaseDtos {
    /// <summary>
    /// The token that signs a user's calls, with the time it stops being accepted (UTC).
    /// </summary>
    public class UserTokenDto
    {
        public string Token { get; set; }
        public DateTime ExpirationDate { get; set; }
    }
}
