/*
 * Keeps the NotificationService supplied at construction in a read-only field.
 */
using Xamarin.Essentials;
using Newtonsoft.Json;
using DRALETO.DTO;

namespace DRALETO.Mobile.Services
{
    public class PreferencesService
    {
        private readonly NotificationService _notificationService;

        public PreferencesService(NotificationService notificationService)
        {
            // Stored as given; a null argument is not rejected.
            _notificationService = notificationService;
        }
    }
}
