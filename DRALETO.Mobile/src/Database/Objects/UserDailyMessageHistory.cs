/*
 * Stored record of when a daily message, identified by its order number, was last shown to a user
 * and how many times it has been shown.
 */
using System;
using DRALETO.DTOs.DatabaseDtos;
using SQLite;

namespace DRALETO.Mobile.Database.Objects
{
    public class UserDailyMessageHistory : BaseDbObject
    {
        public UserDailyMessageHistory()
        {

        }

        public UserDailyMessageHistory(UserDailyMessageHistoryDto obj) : base(obj)
        {
            UserId = obj.UserId;
            DailyMessageOrderNumber = obj.DailyMessageOrderNumber;
            LastDateShown = obj.LastDateShown;
            NumberOfTimesShown = obj.NumberOfTimesShown;
        }

        public int? UserId { get; set; }

        public int DailyMessageOrderNumber { get; set; }

        public DateTime LastDateShown { get; set; }

        public int NumberOfTimesShown { get; set; }

        /// <summary>
        /// Marked Ignore, so SQLite stores no column for it; the stored link is
        /// DailyMessageOrderNumber.
        /// </summary>
        [Ignore]
        public virtual Objects.DailyMessage DailyMessage { get; set; }

        /// <summary>
        /// Also not stored; UserId is the stored link.
        /// </summary>
        [Ignore]
        public virtual Objects.UserProfile User { get; set; }
    }
}
