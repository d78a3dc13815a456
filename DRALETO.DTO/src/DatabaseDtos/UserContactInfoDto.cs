namespace DRALETO.DTOs.DatabaseDtos {
    /// <summary>
    /// A user's contact details; Race holds the chosen RaceDto's DisplayOrder and Ethnicity the chosen EthnicityDto's Name.
    /// </summary>
    public class UserContactInfoDto
    {
        public int UserId { get; set; }
        public string FirstName { get; set; }
        public string Email { get; set; }
        public string PostalCode { get; set; }
        public string Ethnicity { get; set; }
        public int Race { get; set; }

        /// <summary>
        /// True while none of the details has been given.
        /// </summary>
        public bool IsEmpty()
        {
            return string.IsNullOrWhiteSpace(FirstName) && string.IsNullOrWhiteSpace(Email) && string.IsNullOrWhiteSpace(PostalCode)
                && string.IsNullOrWhiteSpace(Ethnicity) && Race == 0;
        }
    }
}
