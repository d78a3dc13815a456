/*
 * Reads and writes the per-user record of which daily message was shown and how often.
 * SetMessageShown creates or updates that record and stamps it with DateTime.Today.
 * GetUserDailyMessageHistoryForDate later looks records up by exact equality on that date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Database.Objects;

namespace DRALETO.Mobile.Database.Repositories
{
    public class UserDailyMessageHistoryRepository : BaseRepository<UserDailyMessageHistory>
    {
        public async Task<UserDailyMessageHistory> GetUserDailyMessageHistoryForDate(int? userId, DateTime dateShown)
        {
            // The date must equal LastDateShown exactly, so callers need a midnight value like the
            // one SetMessageShown stores.
            return await Query(false).Where(d => d.UserId == userId && d.LastDateShown == dateShown).FirstOrDefaultAsync();
        }

        public async Task<IList<UserDailyMessageHistory>> GetUserDailyMessageHistories(int? userId)
        {
            return await Query(false).Where(d => d.UserId == userId).OrderByDescending(d => d.LastDateShown).ToListAsync();
        }

        /// <summary>
        /// A null message does nothing. A missing history starts a new record for the message's
        /// order number, with a null userId stored as 0.
        /// </summary>
        public async void SetMessageShown(int? userId, DailyMessageDto message, UserDailyMessageHistory history)
        {
            if (message != null)
            {
                if (history == null)
                {
                    history = new UserDailyMessageHistory
                    {
                        DailyMessageOrderNumber = message.OrderNumber,
                        UserId = userId ?? 0
                    };
                }

                history.LastDateShown = DateTime.Today;
                // A new record goes from 0 to 1; an existing one showing 3 becomes 4.
                history.NumberOfTimesShown++;

                await Save(history);
            }
        }

        public async Task<IList<UserDailyMessageHistory>> SaveUserDailyMessageHistories(IEnumerable<UserDailyMessageHistoryDto> userDailyMessageHistoryDtos)
        {
            if (userDailyMessageHistoryDtos != null)
            {
                var objs = userDailyMessageHistoryDtos.Select(udmh => new UserDailyMessageHistory(udmh));
                return await Save(objs);
            }

            // A null input yields null rather than an empty list.
            return null;
        }

        public async void DeleteUserDailyMessageHistoriesForUser(int userId)
        {
            var objs = await GetUserDailyMessageHistories(userId);
            await Delete(objs, false);
        }
    }
}
