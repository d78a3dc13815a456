/*
 * One notification handed to the device, identified there by an int id and linked to its
 * LocalNotification by LocalNotificationId, which special notifications leave null.
 */
using System;
using DRALETO.DTOs.DatabaseDtos;
using SQLite;

namespace DRALETO.Mobile.Database.Objects
{
    public class RegisteredLocalNotification : BaseDbObject
    {
        public int? UserId { get; set; }

        public Guid? LocalNotificationId { get; set; }

        public int RegisteredDeviceNotificationId { get; set; }

        public string Title { get; set; }

        public string Message { get; set; }

        public DateTime DateAndTime { get; set; }



    }
}
