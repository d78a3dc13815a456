using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DRALETO.Mobile.Database.Objects;

namespace DRALETO.Mobile.Database.Repositories
{
    /// <summary>
    /// Reminders the user sets up, each owning the device notifications scheduled for it through
    /// RegisteredLocalNotification.LocalNotificationId.
    /// </summary>
    public class LocalNotificationRepository : BaseRepository<LocalNotification>
    {
        public RegisteredLocalNotificationRepository _registeredLocalNotificationRepo;

        public LocalNotificationRepository(RegisteredLocalNotificationRepository registeredLocalNotificationRepo)
        {
            _registeredLocalNotificationRepo = registeredLocalNotificationRepo;
        }

        /// <summary>
        /// Returns null when no reminder has this id; otherwise the returned reminder carries its
        /// registered notifications.
        /// </summary>
        public async Task<LocalNotification> Get(Guid id)
        {
            var localReminder = await Query(false).FirstOrDefaultAsync(x => x.Id == id);
            if (localReminder != null)
            {
                localReminder.RegisteredLocalNotifications = await _registeredLocalNotificationRepo.Query(false).Where(x => x.LocalNotificationId == id).ToListAsync();
            }

            return localReminder;
        }

        public async Task DeleteLocalReminder(LocalNotification reminder)
        {
            // Registered rows are removed first so none is left pointing at a reminder that no
            // longer exists.
            await _registeredLocalNotificationRepo.DeleteAllFromLocalNotificationId(reminder.Id);
            await Delete(reminder, false);
        }

        public async Task<LocalNotification> SaveReminder(LocalNotification existingReminder)
        {
            return await Save(existingReminder);
        }

        /// <summary>
        ///     Gets the reminders that are associated with the passed in userId and includes the
        /// registered reminders in the object
        /// </summary>
        /// <returns>The local reminders and registered reminders</returns>
        public async Task<IList<LocalNotification>> GetLocalNotifications(int? userId)
        {
            var registeredNotifications = await _registeredLocalNotificationRepo.Query(false).ToListAsync();
            var reminders = await Query(false).Where(r => r.UserId == userId).ToListAsync();
            foreach (var reminder in reminders)
            {
                reminder.RegisteredLocalNotifications = registeredNotifications.Where(x => x.LocalNotificationId == reminder.Id).ToList();
            }

            return reminders;
        }

        /// <summary>
        ///     Gets ALL local reminders including registered ones.  This should only be used if
        ///     system wants to register all local reminders
        /// </summary>
        /// <returns>All the local reminders and including their registered reminders</returns>
        public async Task<IList<LocalNotification>> GetAllLocalNotifications()
        {
            var registeredNotifications = await _registeredLocalNotificationRepo.Query(false).ToListAsync();
            // A reminder with no registered rows keeps an empty list, never null.
            var reminders =  await Query(false).ToListAsync();
            foreach (var reminder in reminders)
            {
                reminder.RegisteredLocalNotifications = registeredNotifications.Where(x => x.LocalNotificationId == reminder.Id).ToList();
            }

            return reminders;
        }
    }
}
