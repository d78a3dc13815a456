using System.Threading.Tasks;
using DRALETO.Mobile.Database.Objects;

namespace DRALETO.Mobile.Services
{
    /// <summary>
    /// The device's own notifications, written for each platform. A notification is scheduled
    /// under its RegisteredDeviceNotificationId, and showing one again under the same id replaces
    /// it.
    /// </summary>
    public abstract class DeviceNotificationService
    {
        public abstract Task<bool> CheckNotificationEnabled();

        public abstract void OpenNotificationSettingsPage();

        public abstract void ShowToastNotification(string text);

        public abstract void ShowNotification(RegisteredLocalNotification notification);

        public abstract void CancelNotification(int registeredDeviceNotificationId);

        public abstract void CancelAllNotifications();

        /// <summary>
        /// Starts handling taps on notifications.
        /// </summary>
        public abstract void InitiliazeNotificationResponses();

        public abstract void RespondToNotification(int notificationId);
    }
}
