/*
 * Stored user id and user name for a profile.
 */
using DRALETO.DTOs.DatabaseDtos;
using SQLite;

namespace DRALETO.Mobile.Database.Objects
{
    public class UserProfile : BaseDbObject
    {
        public UserProfile()
        {
        }

        /// <summary>
        /// With no explicit base call, the parameterless base constructor gives the profile a new
        /// Id instead of the DTO's.
        /// </summary>
        public UserProfile(UserProfileDto obj)
        {
            UserId = obj.UserId;
            UserName = obj.UserName;
        }

        [NotNull]
        public int UserId { get; set; }

        [NotNull]
        public string UserName { get; set; }
    }
}
