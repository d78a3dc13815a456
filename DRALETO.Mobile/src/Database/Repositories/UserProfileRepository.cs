/*
 * Stores user profiles built from transfer objects.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Database.Objects;

namespace DRALETO.Mobile.Database.Repositories
{
    public class UserProfileRepository : BaseRepository<UserProfile>
    {
        /// <summary>
        /// Saves each profile one at a time through the single-item Save and returns the results in
        /// input order.
        /// </summary>
        protected override async Task<IList<UserProfile>> Save(IEnumerable<UserProfile> objs)
        {
            var results = new List<UserProfile>();
            foreach (var obj in objs)
            {
                results.Add(await Save(obj));
            }

            return results;
        }

        public async Task<UserProfile> SaveUserProfile(UserProfileDto userProfileDto)
        {
            if(userProfileDto != null)
            {
                // The new profile gets a fresh Id from the base constructor, not the DTO's.
                return await Save(new UserProfile(userProfileDto));
            }

            // A null DTO saves nothing and returns null.
            return null;
        }

        public async void DeleteUserProfileForUser(int? userId)
        {
        }
    }
}
