/*
 * Creates, numbers and deletes records of notifications registered on the device. Database-backed
 * records get the next free device id at or above a reserved floor. Special notifications with
 * caller-chosen ids live in the Notifications settings list instead of the table. Deletions go by
 * parent LocalNotification id or by record Id, or wipe the whole table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static DRALETO.Mobile.Application.Settings;
using DRALETO.Mobile.Database.Objects;

namespace DRALETO.Mobile.Database.Repositories
{
    public class RegisteredLocalNotificationRepository : BaseRepository<RegisteredLocalNotification>
    {
        /// <summary>
        /// Device ids assigned from the table never go below this value.
        /// </summary>
        public static int MAX_RESERVED_NOTIFICATION_ID = 100;

        public async Task<RegisteredLocalNotification> CreateRegisteredNotification(LocalNotification localNotification, ReminderMessage reminderMessage, DateTime reminderDateTime)
        {
            var registered = new RegisteredLocalNotification
            {
                RegisteredDeviceNotificationId = await GetNextNotificationId(),
                Title = reminderMessage.Title,
                LocalNotificationId = localNotification.Id,
                Message = reminderMessage.Message,
                DateAndTime = reminderDateTime
            };

            await Save(registered);

            return registered;

        }

        /// <summary>
        /// Does not touch the database. It looks up an entry with the same device id in the
        /// Notifications settings list and removes it from the list if found. It then refills that
        /// object, or a new one, and assigns the list back to the setting.
        /// </summary>
        public RegisteredLocalNotification CreateSpecialRegisteredNotification(string title, string message, int notificationId, DateTime reminderDateTime)
        {
            var notifications = Notifications.RegisteredLocalNotifications;
            var registeredNotification = Notifications.RegisteredLocalNotifications.FirstOrDefault(x => x.RegisteredDeviceNotificationId == notificationId);
            if (registeredNotification == null)
            {
                registeredNotification = new RegisteredLocalNotification();
            }
            else
            {
                notifications.Remove(registeredNotification);
            }

            registeredNotification.RegisteredDeviceNotificationId = notificationId;
            registeredNotification.Title = title;
            registeredNotification.LocalNotificationId = null;
            registeredNotification.Message = message;
            registeredNotification.DateAndTime = reminderDateTime;
            Notifications.RegisteredLocalNotifications = notifications;

            return registeredNotification;

        }

        /// <summary>
        /// Gets the next unuses id
        /// </summary>
        private async Task<int> GetNextNotificationId()
        {
            var lastNotification = await Query(true)
                .OrderByDescending(x => x.RegisteredDeviceNotificationId)
                .FirstOrDefaultAsync();

            // With no rows, the null-conditional yields null, so the result is max(0, 100) = 100.
            // A highest id of 150 gives 151, and a highest id of 40 still gives 100.
            return Math.Max(lastNotification?.RegisteredDeviceNotificationId + 1 ?? 0, MAX_RESERVED_NOTIFICATION_ID);
        }

        public async Task DeleteAllNotifications()
        {
            await DeleteAll(false);
        }

        public async Task DeleteAllFromLocalNotificationId(Guid localNotificationId)
        {
            await Query(true).Where(x => x.LocalNotificationId == localNotificationId).DeleteAsync();
        }

        public async Task DeleteNotifications(IList<RegisteredLocalNotification> notifications)
        {
            var ids = notifications.Select(x => x.Id).ToList();
            // Matches on the record's Guid Id, not on the device notification id.
            await Query(true).Where(x => ids.Contains(x.Id)).DeleteAsync();
        }
    }


}
