/*
 * Converts a stored daily-message history record into its transfer object, copying the display
 * counters and the base record's audit fields.
 */
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Database.Objects;

namespace DRALETO.Mobile.Database.Extensions
{
    public static class UserDailyMessageHistoryExtensions
    {
        public static UserDailyMessageHistoryDto GetDto(this UserDailyMessageHistory userDailyMessageHistory)
        {
            // A null UserId is sent as 0, so UserId 7 stays 7 and a missing UserId becomes 0. A
            // missing user and user 0 therefore look the same in the DTO. DeletedDateUtc maps to
            // DeleteDateUtc.
            return new UserDailyMessageHistoryDto
            {
                DailyMessageOrderNumber = userDailyMessageHistory.DailyMessageOrderNumber,
                DeleteDateUtc = userDailyMessageHistory.DeletedDateUtc,
                Id = userDailyMessageHistory.Id,
                InsertDateUtc = userDailyMessageHistory.InsertDateUtc,
                LastDateShown = userDailyMessageHistory.LastDateShown,
                NumberOfTimesShown = userDailyMessageHistory.NumberOfTimesShown,
                UpdateDateUtc = userDailyMessageHistory.UpdateDateUtc,
                UpdateDeviceId = userDailyMessageHistory.UpdateDeviceId,
                UpdateUserId = userDailyMessageHistory.UpdateUserId,
                UserId = userDailyMessageHistory.UserId ?? 0
            };
        }
    }
}
