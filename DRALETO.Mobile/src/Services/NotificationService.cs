/*
 * Keeps the device's local notifications in step with stored reminder occurrences. SaveReminder
 * clears a reminder's old occurrences and builds new ones, either a single date or every ticked
 * weekday up to 21 days past a due date. It then stores the reminder and calls
 * RegenOSNotifications, which cancels everything on the device and re-shows stored occurrences due
 * in about the next week, plus those with ids below the repository's reserved limit. Special
 * notifications (forgetting to count, due date) are built with the fixed ids below and pushed to
 * the device directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DRALETO.Mobile.Database;
using DRALETO.Mobile.Database.Objects;
using DRALETO.Mobile.Database.Repositories;
using Xamarin.Essentials;


namespace DRALETO.Mobile.Services
{
    public class NotificationService
    {
        /// <summary>
        /// Fixed ids for the special notifications. RegenNotifications_DueDate cancels by these
        /// values directly, so each special notification holds a single slot that re-scheduling
        /// overwrites rather than duplicates.
        /// </summary>
        private const int ONE_DAY_NO_COUNT = 0;
        private const int TWO_DAYS_NO_COUNT = 1;
        private const int THREE_DAYS_NO_COUNT = 2;
        private const int DUE_DATE_REMIND = 3;
        private const int FOURTEEN_DAY_NO_COUNT = 4;
        private const int FOURTEEN_DAY_AFTER_DUE_DATE = 5;

        /// <summary>
        /// One generator for every occurrence, so occurrences made in quick succession still get
        /// varied messages.
        /// </summary>
        private static readonly Random _random = new Random();

        private readonly TranslationService _translationService;
        private readonly TelemetryService _telemetryService;
        private readonly SettingsService _settingsService;
        private readonly LocalNotificationRepository _localNotificationRepo;
        private readonly RegisteredLocalNotificationRepository _registeredLocalNotificationRepo;
        private readonly ReminderMessageRepository _reminderMessageRepo;
        private readonly DeviceNotificationService _deviceNotificationService;

        public NotificationService(TranslationService translationService, SettingsService settingsService, TelemetryService telemetryService,
            DeviceNotificationService deviceNotificationService, LocalNotificationRepository localNotificationRepo, RegisteredLocalNotificationRepository registeredLocalNotificationRepo,
            ReminderMessageRepository reminderMessageRepo)
        {

            _translationService = translationService;
            _settingsService = settingsService;
            _telemetryService = telemetryService;
            _deviceNotificationService = deviceNotificationService;
            _localNotificationRepo = localNotificationRepo;
            _registeredLocalNotificationRepo = registeredLocalNotificationRepo;
            _reminderMessageRepo = reminderMessageRepo;
        }

        /// <summary>
        /// Static and returning void, so a rebuild can be started without an instance of the
        /// service, but callers cannot await it or observe its exceptions.
        /// </summary>
        public static async void RescheduleAllNotifications(DeviceNotificationService deviceNotificationService, RegisteredLocalNotificationRepository registeredLocalNotificationRepository)
        {
            await RegenOSNotificationsInternal(deviceNotificationService, registeredLocalNotificationRepository);
        }

        public async Task<LocalNotification> SaveReminder(LocalNotification reminder, DateTime reminderDate)
        {
            // Any existing reminder with this ID has its registered occurrences cancelled and
            // deleted before new ones are built. Editing a reminder then replaces its schedule
            // instead of adding to it.
            var existingReminder = await _localNotificationRepo.Query(false).FirstOrDefaultAsync(x => x.Id == reminder.Id);
            if (existingReminder != null)
            {
                foreach (var x in reminder.RegisteredLocalNotifications)
                {
                    _deviceNotificationService.CancelNotification(x.RegisteredDeviceNotificationId);
                }
                // The stored rows must go too, otherwise the rebuild at the end would show the old
                // schedule again.
                await _registeredLocalNotificationRepo.DeleteAllFromLocalNotificationId(reminder.Id);
            }

            var regNotifications = new List<RegisteredLocalNotification>();
            if (!reminder.IsReoccuring)
            {
                // For a one-time reminder, reminderDate supplies only the calendar day; the time
                // of day comes from the reminder's NotificationTime.
                var regNotification = await CreateOneTimeNotification(reminder, reminderDate);
                regNotifications.Add(regNotification);
            }
            else
            {
                // For a repeating reminder, reminderDate is treated as a due date: occurrences run
                // from today through 21 days after it.
                regNotifications = await CreateRepeatingNotification(reminder, reminderDate);
            }

            reminder = await _localNotificationRepo.SaveReminder(reminder);
            // The occurrences are attached to the object returned by the save, so the caller sees
            // the new schedule.
            reminder.RegisteredLocalNotifications = regNotifications;
            // Rebuilds the device queue from storage, so new occurrences inside the next week
            // appear right away.
            await this.RegenOSNotifications();

            return reminder;

        }

        /// <summary>
        /// Cancels the device notifications of the given occurrences and deletes the reminder,
        /// without a full rebuild.
        /// </summary>
        public async Task DeleteReminder(LocalNotification reminder)
        {
            foreach (var x in reminder.RegisteredLocalNotifications)
            {
                _deviceNotificationService.CancelNotification(x.RegisteredDeviceNotificationId);
            }

            await _localNotificationRepo.DeleteLocalReminder(reminder);
        }

        public async Task RegenOSNotifications()
        {
            await RegenOSNotificationsInternal(_deviceNotificationService, _registeredLocalNotificationRepo);
        }

        public static async Task RegenOSNotificationsInternal(DeviceNotificationService deviceNotificationService, RegisteredLocalNotificationRepository registeredLocalNotificationRepository)
        {
            // Window runs from now to one second before midnight eight days after today's start.
            // Example: now Monday 15:00 gives the bound next Monday 23:59:59. Both ends are
            // strict.
            var minDateTime = DateTime.Now;
            var maxDateTime = minDateTime.Date.AddDays(8).AddSeconds(-1);
            // Occurrences with reserved ids are kept whatever their date, so special notifications
            // survive every rebuild.
            var notifications = await registeredLocalNotificationRepository.Query(false).Where(x => (x.DateAndTime > minDateTime && x.DateAndTime < maxDateTime) || x.RegisteredDeviceNotificationId < RegisteredLocalNotificationRepository.MAX_RESERVED_NOTIFICATION_ID).ToListAsync();
            // Clearing first leaves the device holding exactly the query result; anything past or
            // removed from storage disappears.
            deviceNotificationService.CancelAllNotifications();
            foreach (var n in notifications)
            {
                deviceNotificationService.ShowNotification(n);
            }
        }

        public async Task CleanUpNotifications()
        {
            // Removes stored occurrences whose time has passed; the device queue is not touched
            // here.
            var regNotifications = await _registeredLocalNotificationRepo.Query(true).Where(x => x.DateAndTime < DateTime.Now).ToListAsync();
            await _registeredLocalNotificationRepo.DeleteNotifications(regNotifications);
        }

        /// <summary>
        /// Schedules four nudges at now plus 1, 2, 3 and 14 days. Because each is cancelled by id
        /// before being shown, calling this again moves all four forward instead of stacking
        /// copies.
        /// </summary>
        public async Task RegenNotifications_ForgettingToCount()
        {
            var oneDayNoCount =
                 _registeredLocalNotificationRepo.CreateSpecialRegisteredNotification(_translationService.Translate("OneDayNoCount"),
                _translationService.Translate("OneDayNoCountMessage"), ONE_DAY_NO_COUNT, DateTime.Now.AddDays(1));
            var twoDayNoCount =
                _registeredLocalNotificationRepo.CreateSpecialRegisteredNotification(_translationService.Translate("TwoDayNoCount"),
                _translationService.Translate("TwoDayNoCountMessage"), TWO_DAYS_NO_COUNT, DateTime.Now.AddDays(2));
            var threeDayNoCount =
                _registeredLocalNotificationRepo.CreateSpecialRegisteredNotification(_translationService.Translate("ThreeDayNoCount"),
                _translationService.Translate("ThreeDayNoCountMessage"), THREE_DAYS_NO_COUNT, DateTime.Now.AddDays(3));
            var fourteenDayNoCount =
                _registeredLocalNotificationRepo.CreateSpecialRegisteredNotification(_translationService.Translate("FourteenDayNoCount"),
                _translationService.Translate("FourteenDayNoCountMessage"), FOURTEEN_DAY_NO_COUNT, DateTime.Now.AddDays(14));

            var notifications = new List<RegisteredLocalNotification>() { oneDayNoCount, twoDayNoCount, threeDayNoCount, fourteenDayNoCount };
            foreach (var notification in notifications)
            {
                _deviceNotificationService.CancelNotification(notification.RegisteredDeviceNotificationId);
                _deviceNotificationService.ShowNotification(notification);
            }
        }

        public async Task RegenNotifications_DueDate(DateTime dueDateUtc)
        {
            // These two cancels use the fixed ids directly; the loop below cancels again by each
            // built notification's own id before showing it.
            _deviceNotificationService.CancelNotification(DUE_DATE_REMIND);
            _deviceNotificationService.CancelNotification(FOURTEEN_DAY_AFTER_DUE_DATE);

            var title = _translationService.Translate("FinishPregnancyQuestion");
            var message = _translationService.Translate("FinishPregnancyPrompt");
            // Noon on the due date's calendar day, and noon fourteen days later. Example: a due
            // date at 03:00 on day D gives D 12:00 and D+14 12:00. The time part of dueDateUtc is
            // dropped.
            var dueDateNotificationDate = dueDateUtc.Date.AddHours(12);
            var dueDateFourteenDayAfterDueDateNotificationDate = dueDateUtc.Date.AddDays(14).AddHours(12);

            var dueDateNotification = _registeredLocalNotificationRepo.CreateSpecialRegisteredNotification(
                    title, message, DUE_DATE_REMIND, dueDateNotificationDate);

            var dueDateFourteenDayAfterDueDateNotification = _registeredLocalNotificationRepo.CreateSpecialRegisteredNotification(
                title, message, FOURTEEN_DAY_AFTER_DUE_DATE, dueDateFourteenDayAfterDueDateNotificationDate);

            var notifications = new List<RegisteredLocalNotification>() { dueDateNotification, dueDateFourteenDayAfterDueDateNotification };
            foreach (var notification in notifications)
            {
                _deviceNotificationService.CancelNotification(notification.RegisteredDeviceNotificationId);
                _deviceNotificationService.ShowNotification(notification);
            }
        }

        /// <summary>
        /// Records that the reminder prompt has been shown, so AskAboutReminders returns false from
        /// then on.
        /// </summary>
        public void ShowedAskAboutReminders()
        {
            _settingsService.SetHasAskedAboutReminders();
        }

        public async Task<bool> AskAboutReminders(int? userId)
        {
            // A null userId returns false without querying reminders.
            var ask = userId != null && !_settingsService.GetHasAskedAboutReminders();
            if (ask)
            {
                // Even when not yet asked, the prompt is only wanted if the user has no reminders
                // at all.
                ask = !(await _localNotificationRepo.GetLocalNotifications(userId)).Any();
            }

            return ask;
        }

        public async Task<IList<LocalNotification>> GetLocalReminders(int? userId)
        {
            return await _localNotificationRepo.GetLocalNotifications(userId);
        }

        private async Task<RegisteredLocalNotification> CreateOneTimeNotification(LocalNotification reminder, DateTime date)
        {
            // Combines the calendar day of date with the reminder's time of day. Example: any time
            // on day D with NotificationTime 08:30 gives D 08:30.
            var dateTime = date.Date.Add(reminder.NotificationTime.TimeOfDay);

            var reminderMessage = new ReminderMessage()
            {
                Title = _translationService.Translate("TimeToKick"),
                Message = _translationService.Translate("KickReminder" + _random.Next(1, 11).ToString())
            };            

            // Each occurrence is stored through the repository with its own title and message.
            return await _registeredLocalNotificationRepo.CreateRegisteredNotification(reminder, reminderMessage, dateTime);
        }

        private async Task<List<RegisteredLocalNotification>> CreateRepeatingNotification(LocalNotification reminder, DateTime dueDate)
        {
            var registeredNotifications = new List<RegisteredLocalNotification>();
            // Starts at today's midnight, so today counts as a candidate even if its reminder time
            // has already passed; the rebuild window then skips past occurrences when showing.
            var currentDate = DateTime.Today.Date;
            // Inclusive end: every day from today through the due date plus 21 days is checked.
            // Example: a due date 10 days away gives 32 days to scan.
            var endDate = dueDate.Date.AddDays(21);
            var dates = new List<DateTime>();
            while (currentDate <= endDate)
            {
                // Keeps a day only when the reminder's flag for that weekday is set; with no flags
                // set, no occurrences are created.
                switch (currentDate.DayOfWeek)
                {
                    case DayOfWeek.Sunday:
                        if (reminder.Sunday) { dates.Add(currentDate); }
                        break;
                    case DayOfWeek.Monday:
                        if (reminder.Monday) { dates.Add(currentDate); }
                        break;
                    case DayOfWeek.Tuesday:
                        if (reminder.Tuesday) { dates.Add(currentDate); }
                        break;
                    case DayOfWeek.Wednesday:
                        if (reminder.Wednesday) { dates.Add(currentDate); }
                        break;
                    case DayOfWeek.Thursday:
                        if (reminder.Thursday) { dates.Add(currentDate); }
                        break;
                    case DayOfWeek.Friday:
                        if (reminder.Friday) { dates.Add(currentDate); }
                        break;
                    case DayOfWeek.Saturday:
                        if (reminder.Saturday) { dates.Add(currentDate); }
                        break;
                }

                currentDate = currentDate.AddDays(1);
            }

            // One occurrence per selected day, created in date order, each with its own randomly
            // chosen message.
            foreach (var date in dates)
            {
                var regNotification = await CreateOneTimeNotification(reminder, date);
                registeredNotifications.Add(regNotification);
            }

            return registeredNotifications;
        }
    }
}
