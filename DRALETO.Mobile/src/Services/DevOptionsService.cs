/*
 * Serves the developer page by passing each call to the repository, settings, token call or device
 * notification service injected for it. Token checks and refreshes return their result and also
 * record it in the static Token_ properties. Those statics are shared by every instance, so any
 * page can read the last outcome without holding the service. The class keeps no other state of
 * its own.
 */
using DRALETO.DTOs;
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Api;
using DRALETO.Mobile.Database.Objects;
using DRALETO.Mobile.Database.Repositories;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DRALETO.Mobile.Services
{
    /// <summary>
    /// Backs the developer page. The static members are a board on which the data sync and the
    /// token check and refresh record their last run.
    /// </summary>
    public class DevOptionsService
    {
        public static DateTime Token_SyncStartTimeUtc { get; set; }
        public static DateTime Token_SyncEndTimeUtc { get; set; }
        /// <summary>
        /// Derived on each read from the two stamps: a start of 10:00:00 and an end of 10:00:03
        /// give three seconds. Both stamps default to DateTime.MinValue, which gives zero, and
        /// neither ValidateToken nor RefreshToken sets them.
        /// </summary>
        public static TimeSpan Token_Duration => Token_SyncEndTimeUtc - Token_SyncStartTimeUtc;
        public static string Token_Status { get; set; }
        public static string Token_SyncErrorMessage { get; set; }

        public static DateTime Sync_SyncStartTimeUtc { get; set; }
        public static DateTime Sync_SyncEndTimeUtc { get; set; }
        /// <summary>
        /// Computed the same way as Token_Duration; nothing in this class sets the Sync_ values.
        /// </summary>
        public static TimeSpan Sync_Duration => Sync_SyncEndTimeUtc - Sync_SyncStartTimeUtc;
        public static string Sync_LastSyncMessage { get; set; }
        public static string Sync_Status { get; set; }

        private readonly SettingsService _settingsService;
        private readonly AuthService _authService;
        private readonly UserApiCalls _userApiCalls;
        private readonly LocalNotificationRepository _localNotificationRepo;
        private readonly RegisteredLocalNotificationRepository _registeredLocalNotificationRepo;
        private readonly ReminderMessageRepository _reminderMessageRepo;
        private readonly DailyMessageRepository _dailyMessageRepo;
        private readonly UserDailyMessageHistoryRepository _userDailyMessageHistoryRepo;
        private readonly UserProfileRepository _userProfileRepo;
        private readonly DeviceNotificationService _deviceNotificationService;

        public DevOptionsService(SettingsService settingsService, AuthService authService, UserApiCalls userApiCalls,
            LocalNotificationRepository localNotificationRepo, RegisteredLocalNotificationRepository registeredLocalNotificationRepo,
            ReminderMessageRepository reminderMessageRepo, DailyMessageRepository dailyMessageRepo,
            UserDailyMessageHistoryRepository userDailyMessageHistoryRepo, UserProfileRepository userProfileRepo, DeviceNotificationService deviceNotificationService)
        {
            _settingsService = settingsService;
            _authService = authService;
            _userApiCalls = userApiCalls;
            _localNotificationRepo = localNotificationRepo;
            _registeredLocalNotificationRepo = registeredLocalNotificationRepo;
            _reminderMessageRepo = reminderMessageRepo;
            _dailyMessageRepo = dailyMessageRepo;
            _userDailyMessageHistoryRepo = userDailyMessageHistoryRepo;
            _userProfileRepo = userProfileRepo;
            _deviceNotificationService = deviceNotificationService;
        }

        /// <summary>
        /// Hands back the repository's task without awaiting it, so the list comes from
        /// GetAllLocalNotifications unchanged.
        /// </summary>
        public Task<IList<LocalNotification>> GetLocalNotifications() => _localNotificationRepo.GetAllLocalNotifications();

        /// <summary>
        /// Reads every row the repository query yields; no filter or order is added here.
        /// </summary>
        public async Task<IList<RegisteredLocalNotification>> GetRegisteredNotifications()
            => await _registeredLocalNotificationRepo.Query().ToListAsync();

        /// <summary>
        /// Undoes the EnableDevOptions call that the About page makes when its version is tapped.
        /// </summary>
        public void DisableDevOptions() => _settingsService.DisableDevOptions();

        /// <summary>
        /// Hands the device a notification due in five seconds, under a reserved id no reminder uses.
        /// </summary>
        public void ShowTestNotification() => _deviceNotificationService.ShowNotification(new RegisteredLocalNotification
        {
            RegisteredDeviceNotificationId = RegisteredLocalNotificationRepository.MAX_RESERVED_NOTIFICATION_ID - 1,
            Title = "Test Notification",
            Message = $"Created at {DateTime.Now:T}",
            DateAndTime = DateTime.Now.AddSeconds(5)
        });

        /// <summary>
        /// Marks every local record deleted and resets the settings.
        /// </summary>
        public async Task ClearAllData()
        {
            // Each clear is awaited in turn, so a repository that throws stops the rest, and the
            // settings are then not reset.
            await _localNotificationRepo.ClearData();
            await _registeredLocalNotificationRepo.ClearData();
            await _reminderMessageRepo.ClearData();
            await _dailyMessageRepo.ClearData();
            await _userDailyMessageHistoryRepo.ClearData();
            await _userProfileRepo.ClearData();
            _settingsService.ResetAll();
        }

        /// <summary>
        /// The message is copied on success too, so an error left by an earlier check is
        /// overwritten.
        /// </summary>
        public async Task<MobileAppResult> ValidateToken()
        {
            var result = await _userApiCalls.ValidateToken();
            Token_Status = result.WasSuccessful ? "Valid" : "Invalid";
            Token_SyncErrorMessage = result.Message;
            return result;
        }

        public async Task<MobileAppResult<UserTokenDto>> RefreshToken()
        {
            // Goes through AuthService rather than UserApiCalls. The status and message are
            // recorded as in ValidateToken, with the words Refreshed and Not refreshed.
            var result = await _authService.RefreshToken();
            Token_Status = result.WasSuccessful ? "Refreshed" : "Not refreshed";
            Token_SyncErrorMessage = result.Message;
            return result;
        }
    }
}
