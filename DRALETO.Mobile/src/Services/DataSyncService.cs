/*
 * Runs one sync at a time under a semaphore. Each run fetches daily messages in the current
 * language and reminder messages; when a user id is stored, it also sends the local daily message
 * history and fetches the profile, saving each successful result to its repository. Start and end
 * times, a status and a final message are written to static DevOptionsService members as the run
 * goes.
 */
using DRALETO.Mobile.Api;
using DRALETO.Mobile.Database.Extensions;
using DRALETO.Mobile.Database.Repositories;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace DRALETO.Mobile.Services
{
    /// <summary>
    /// Brings the local database up to date with the server: daily and reminder messages, and for
    /// a signed-in user the daily message history and profile. Each run is shown on the
    /// DevOptionsService sync board. A run that starts while another runs waits for it, then runs.
    /// </summary>
    public class DataSyncService
    {
        private readonly SyncApiCalls _syncApiCalls;
        private readonly TelemetryService _telemetryService;
        private readonly DailyMessageRepository _dailyMessageRepo;
        private readonly ReminderMessageRepository _reminderMessageRepo;
        private readonly UserDailyMessageHistoryRepository _userDailyMessageHistoryRepo;
        private readonly UserProfileRepository _userProfileRepo;
        /// <summary>
        /// Initial and maximum count of one, so a single SyncData run holds it at a time and the
        /// others queue in WaitAsync.
        /// </summary>
        private readonly SemaphoreSlim _syncLock = new SemaphoreSlim(1, 1);

        public DataSyncService(SyncApiCalls syncApiCalls, TelemetryService telemetryService,
            DailyMessageRepository dailyMessageRepo, ReminderMessageRepository reminderMessageRepo,
            UserDailyMessageHistoryRepository userDailyMessageHistoryRepo, UserProfileRepository userProfileRepo)
        {
            _syncApiCalls = syncApiCalls;
            _telemetryService = telemetryService;
            _dailyMessageRepo = dailyMessageRepo;
            _reminderMessageRepo = reminderMessageRepo;
            _userDailyMessageHistoryRepo = userDailyMessageHistoryRepo;
            _userProfileRepo = userProfileRepo;
        }

        /// <summary>
        /// A failed call skips its part; errors are reported and shown on the board, never thrown.
        /// </summary>
        public async Task SyncData()
        {
            // Waits with no timeout; the board is touched only after the lock is held, so its
            // values belong to the run in progress.
            await _syncLock.WaitAsync();
            DevOptionsService.Sync_SyncStartTimeUtc = DateTime.UtcNow;
            DevOptionsService.Sync_Status = "Messages";
            try
            {
                // Uses the stored language code, so a run started after
                // CultureInfoService.SetLanguage fetches messages in the new language.
                var dailyMessages = await _syncApiCalls.GetDailyMessages(Application.Settings.Language);
                if (dailyMessages.WasSuccessful)
                {
                    await _dailyMessageRepo.SaveDailyMessages(dailyMessages.Data);
                }

                var reminderMessages = await _syncApiCalls.GetReminderMessages();
                if (reminderMessages.WasSuccessful)
                {
                    await _reminderMessageRepo.SaveReminderMessages(reminderMessages.Data);
                }

                var userId = Application.Settings.Authentication.CurrentUserId;
                // With int.MinValue as the user id, only the two message downloads run and the
                // status stays Messages.
                if (userId != int.MinValue)
                {
                    DevOptionsService.Sync_Status = "Full";
                    var histories = await _userDailyMessageHistoryRepo.GetUserDailyMessageHistories(userId);
                    // Local histories go up as DTOs and what the server returns is saved; when the
                    // call fails, this step leaves the local records untouched.
                    var savedHistories = await _syncApiCalls.SaveDailyMessageHistory(histories.Select(h => h.GetDto()).ToList());
                    if (savedHistories.WasSuccessful)
                    {
                        await _userDailyMessageHistoryRepo.SaveUserDailyMessageHistories(savedHistories.Data);
                    }

                    var profile = await _syncApiCalls.GetUserProfile();
                    if (profile.WasSuccessful)
                    {
                        await _userProfileRepo.SaveUserProfile(profile.Data);
                    }
                }

                // Reached whenever no call threw, even if some returned WasSuccessful false.
                Application.Settings.Sync.DataIsDirty = false;
                DevOptionsService.Sync_LastSyncMessage = "Synced";
            }
            catch (Exception e)
            {
                // An exception skips every later step, leaves DataIsDirty unchanged and puts its
                // message on the board.
                _telemetryService.ReportHandledException(e);
                DevOptionsService.Sync_LastSyncMessage = e.Message;
            }
            // Runs after either outcome, then frees the lock for the next waiting run.
            DevOptionsService.Sync_SyncEndTimeUtc = DateTime.UtcNow;
            _syncLock.Release();
        }
    }
}
