/*
 * Lists the current user's saved reminders followed by one add-new cell, and routes taps on any
 * cell to the edit page. On every navigation to the page, OnNavigatedTo reloads the reminders from
 * the notification service and rebuilds the collection. It then sets the empty or normal layout
 * state and may check whether the device allows notifications. The permission prompt is shown at
 * most once per instance of this view model, and its confirm button opens the device's
 * notification settings.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Prism.Navigation;
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Services;
using DRALETO.Mobile.Controls;
using Prism.Commands;
using Prism.Services.Dialogs;
using DRALETO.Mobile.Constants;

namespace DRALETO.Mobile.ViewModels
{
    public class ReminderListPageViewModel : DraletoPageViewModel, INavigationAware
    {
        private bool _noReminders;
        public bool NoReminders
        {
            get { return _noReminders; }
            set { SetProperty(ref _noReminders, value); }
        }

        private ObservableCollection<LocalReminderViewCellViewModel> _reminders;
        public ObservableCollection<LocalReminderViewCellViewModel> Reminders
        {
            get { return _reminders; }
            set { SetProperty(ref _reminders, value); }
        }

        private readonly NotificationService _notificationService;
        private readonly DeviceNotificationService _deviceNotificationService;

        public DelegateCommand AddReminderCommand
        {
            get => new DelegateCommand(AddReminder);
        }

        /// <summary>
        /// Set only when the prompt is actually shown, so while notifications are enabled the check
        /// runs again on every visit.
        /// </summary>
        private bool hasShowedPermission = false;

        public ReminderListPageViewModel(INavigationService navigationService, 
                                   IDialogService dialogService, 
                                   NotificationService notificationService, 
                                   AuthService authService,
                                   TranslationService translationService,
                                   DeviceNotificationService deviceNotificationService,
                                   PregnancyService pregnancyService)
                                   : base(navigationService, dialogService, authService, translationService, pregnancyService)
        {
            _notificationService = notificationService;
            _deviceNotificationService = deviceNotificationService;
        }

        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            var reminders = (await _notificationService.GetLocalReminders(Application.Settings.Authentication.CurrentUserId)).Select(r => new LocalReminderViewCellViewModel(_translationService, r)).ToList();

            foreach (var reminder in reminders)
            {
                // The foreach variable is fresh in each iteration, so each handler opens its own
                // cell's reminder.
                reminder.OpenReminderEvent += (s, e) => OpenSelectedReminder(reminder);
            }

            // Counted before the add-new cell is appended. With zero saved reminders the list
            // holds one item, NoReminders is true and the layout state is Empty.
            NoReminders = reminders != null ? !reminders.Any() : true;

            var addReminder = new LocalReminderViewCellViewModel(_translationService, null);
            addReminder.OpenReminderEvent += (s, e) => OpenSelectedReminder(null);
            reminders.Add(addReminder);

            // Runs after the add-new cell is appended, so that cell takes part as the last
            // element.
            reminders.SetFirstAndLastElements();
            Reminders = new ObservableCollection<LocalReminderViewCellViewModel>(reminders);

            CurrentState = NoReminders ? Xamarin.CommunityToolkit.UI.Views.LayoutState.Empty : Xamarin.CommunityToolkit.UI.Views.LayoutState.None;

            if (!hasShowedPermission) 
            {
                await CheckAndShowNotificationPermissionDialog();
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public async Task CheckAndShowNotificationPermissionDialog() 
        {
            var isEnabled = await _deviceNotificationService.CheckNotificationEnabled();

            if (!isEnabled)
            {
                Action okButtonPressed = () => 
                {
                    _deviceNotificationService.OpenNotificationSettingsPage();
                };

                // The flag is set before the prompt appears, so it holds whichever button the user
                // picks.
                hasShowedPermission = true;
                ShowPrompt(_translationService.Translate("NotificationsSettings"), 
                       _translationService.Translate("NotificationsDisabledMessage"),
                       _translationService.Translate("GoToSettings"), 
                       _translationService.Translate("Cancel"), 
                       okButtonPressed);
            }
        }

        /// <summary>
        /// The navigation task is not awaited. The edit page opens in add mode because no reminder
        /// parameter is passed.
        /// </summary>
        void AddReminder()
        {
            _navigationService.NavigateAsync("EditReminderPage");
        }

        /// <summary>
        /// Takes the cell rather than the stored reminder; null stands for the add-new cell.
        /// </summary>
        private async void OpenSelectedReminder(LocalReminderViewCellViewModel reminder)
        {
            if (reminder == null)
            {
                AddReminder();
            }
            else
            {
                var reminderParameter = new NavigationParameters();
                // Passes the cell's stored reminder, which the edit page reads back with
                // NavParams.GetReminder to enter edit mode.
                NavParams.AddReminder(reminderParameter, reminder.Reminder);
                await _navigationService.NavigateAsync("EditReminderPage", reminderParameter);
            }
        }

    }
}
