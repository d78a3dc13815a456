/*
 * Stored reminder schedule tied to an optional user and pregnancy: a notification time, whether it
 * repeats, and one flag per weekday.
 */
using System;
using System.Collections.Generic;
using DRALETO.DTOs.DatabaseDtos;
using SQLite;

namespace DRALETO.Mobile.Database.Objects
{
    public class LocalNotification : BaseDbObject
    {
        public LocalNotification()
        {
        }

        [NotNull]
        public DateTime NotificationTime { get; set; }

        public int? UserId { get; set; }

        public Guid? PregnancyId { get; set; }

        [NotNull]
        public bool IsReoccuring { get; set; }

        public bool Sunday { get; set; }

        public bool Monday { get; set; }

        public bool Tuesday { get; set; }

        public bool Wednesday { get; set; }

        public bool Thursday { get; set; }

        public bool Friday { get; set; }

        public bool Saturday { get; set; }


        /// <summary>
        /// Not a column. LocalNotificationRepository fills it with the registered notifications
        /// whose LocalNotificationId matches this Id, and it starts as an empty list.
        /// </summary>
        [Ignore]
        public virtual IList<RegisteredLocalNotification> RegisteredLocalNotifications { get; set; } = new List<RegisteredLocalNotification>();
    }

}
