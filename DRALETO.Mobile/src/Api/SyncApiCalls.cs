using System.Collections.Generic;
using System.Threading.Tasks;
using DRALETO.DTOs;
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Services;

namespace DRALETO.Mobile.Api
{
    /// <summary>
    /// What the app keeps in its local store: daily and reminder messages, the daily message
    /// history and the user's profile.
    /// </summary>
    public class SyncApiCalls : BaseApiCalls
    {
        public SyncApiCalls(TelemetryService telemetryService) : base(telemetryService)
        {
        }

        /// <summary>
        /// A null language gives the messages of every language.
        /// </summary>
        public Task<MobileAppResult<IList<DailyMessageDto>>> GetDailyMessages(string language = null)
        {
            return Get<IList<DailyMessageDto>>($"api/sync/dailymessages?language={language}");
        }

        /// <summary>
        /// The reminder texts of every language.
        /// </summary>
        public Task<MobileAppResult<IList<ReminderMessagesDto>>> GetReminderMessages()
        {
            return Get<IList<ReminderMessagesDto>>("api/sync/remindermessages");
        }

        /// <summary>
        /// Merges the given entries into the user's history and answers with the whole of it.
        /// </summary>
        public Task<MobileAppResult<IList<UserDailyMessageHistoryDto>>> SaveDailyMessageHistory(IList<UserDailyMessageHistoryDto> histories)
        {
            return Post<IList<UserDailyMessageHistoryDto>>("api/sync/dailymessagehistory", histories);
        }

        public Task<MobileAppResult<UserProfileDto>> GetUserProfile()
        {
            return Get<UserProfileDto>("api/user/profile");
        }
    }
}
