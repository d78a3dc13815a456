/*
 * Wraps one stored reminder, or the absence of one, as a cell in the reminder list. Given a
 * reminder, the constructor copies its weekday flags, a display time and date, and a reminder
 * type; given null, it fills in translated add-new text. It then picks an icon from the type.
 * Tapping goes through OpenReminderCommand, which raises OpenReminderEvent for the owning list to
 * handle.
 */
using DRALETO.Mobile.Constants;
using DRALETO.Mobile.Controls;
using DRALETO.Mobile.Database.Objects;
using Prism.Commands;
using System;

namespace DRALETO.Mobile.ViewModels
{
    public class LocalReminderViewCellViewModel : BaseListViewElement
    {
        private string _displayTime;
        public string DisplayTime
        {
            get { return _displayTime; }
            set { SetProperty(ref _displayTime, value); }
        }

        private string _displayDate;
        public string DisplayDate
        {
            get { return _displayDate; }
            set { SetProperty(ref _displayDate, value); }
        }

        private bool _sunday;
        public bool Sunday
        {
            get { return _sunday; }
            set { SetProperty(ref _sunday, value); }
        }

        private bool _monday;
        public bool Monday
        {
            get { return _monday; }
            set { SetProperty(ref _monday, value); }
        }

        private bool _tuesday;
        public bool Tuesday
        {
            get { return _tuesday; }
            set { SetProperty(ref _tuesday, value); }
        }

        private bool _wednesday;
        public bool Wednesday
        {
            get { return _wednesday; }
            set { SetProperty(ref _wednesday, value); }
        }

        private bool _thursday;
        public bool Thursday
        {
            get { return _thursday; }
            set { SetProperty(ref _thursday, value); }
        }

        private bool _friday;
        public bool Friday
        {
            get { return _friday; }
            set { SetProperty(ref _friday, value); }
        }

        private bool _saturday;
        public bool Saturday
        {
            get { return _saturday; }
            set { SetProperty(ref _saturday, value); }
        }

        private ReminderType _reminderType;
        public ReminderType Type
        {
            get { return _reminderType; }
            set { SetProperty(ref _reminderType, value); }
        }

        private bool _isRepeating;
        public bool IsRepeating
        {
            get { return _isRepeating; }
            set { SetProperty(ref _isRepeating, value); }
        }

        private string _iconSource;
        public string IconSource
        {
            get { return _iconSource; }
            set { SetProperty(ref _iconSource, value); }
        }

        /// <summary>
        /// Left null for the add-new cell; the list page passes this object on to the edit page.
        /// </summary>
        public LocalNotification Reminder;

        /// <summary>
        /// Raised with null event arguments; the list page's handler identifies the cell through
        /// its own closure, not through the sender.
        /// </summary>
        public event EventHandler OpenReminderEvent;

        public DelegateCommand OpenReminderCommand
        {
            get => new DelegateCommand(OpenReminder);
        }

        public LocalReminderViewCellViewModel(Services.TranslationService translationService, LocalNotification reminder)
        {
            // A null reminder makes the add-new cell, whose weekday flags and IsRepeating keep
            // their default false.
            if (reminder == null) 
            {
                Type = ReminderType.AddNew;
                DisplayTime = translationService.Translate("AddNew");
                DisplayDate = translationService.Translate("AddNewReminderMessage");
            }
            else 
            {
                Reminder = reminder;
                Sunday = Reminder.Sunday;
                Monday = Reminder.Monday;
                Tuesday = Reminder.Tuesday;
                Wednesday = Reminder.Wednesday;
                Thursday = Reminder.Thursday;
                Friday = Reminder.Friday;
                Saturday = Reminder.Saturday;
                DisplayTime = Reminder.NotificationTime.ToShortTimeString();
                // Repeating reminders show an empty date line, while one-time reminders show the
                // short date. Both the date and the time use the current culture's format.
                DisplayDate = Reminder.IsReoccuring ? string.Empty : Reminder.NotificationTime.ToShortDateString();
                IsRepeating = Reminder.IsReoccuring;
                Type = Reminder.IsReoccuring ? ReminderType.Repeating : ReminderType.OneTime;
            }

            IconSource = GetIconSource(Type);
        }

        /// <summary>
        /// Repeating maps to repeat.png and OneTime to reminder.png; every other type, including
        /// AddNew, falls through to plus.png.
        /// </summary>
        private string GetIconSource(ReminderType reminderType)
        {
            switch (reminderType)
            {
                case ReminderType.Repeating:
                    return "repeat.png";
                case ReminderType.OneTime:
                    return "reminder.png";
                default:
                    return "plus.png";
            }
        }

        public void OpenReminder() => OpenReminderEvent?.Invoke(this, null);
    }
}
