/*
 * Drives the page that creates or edits a local reminder. A reminder is either one-time, at a date
 * and time, or weekly, on chosen weekdays. The constructor builds the validatable date and time
 * fields, and InitializeAsync must run after that because it writes their values from the active
 * pregnancy and from any reminder passed in the navigation parameters. Saving validates the form,
 * copies the fields onto the edited reminder or a new one, hands it to the notification service
 * and returns to the reminder list. Deleting removes the passed-in reminder and returns the same
 * way.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Database.Objects;
using DRALETO.Mobile.Validation;
using DRALETO.Mobile.Services;
using DRALETO.DTO;
using Prism.Navigation;
using DRALETO.Mobile.Validation.Rules;
using Prism.Commands;
using Prism.Services.Dialogs;

namespace DRALETO.Mobile.ViewModels
{
    public class EditReminderPageViewModel : DraletoPageViewModel, IInitializeAsync
    {

        private readonly NotificationService _notificationService;
        private readonly PregnancyService _pregnancyService;

        private ValidatableObject<TimeSpan> _notificationTime;
        public ValidatableObject<TimeSpan> NotificationTime
        {
            get { return _notificationTime;  }
            set { SetProperty(ref _notificationTime, value); }
        }

        private ValidatableObject<DateTime> _dueDate;
        public ValidatableObject<DateTime> DueDate
        {
            get { return _dueDate; }
            set { SetProperty(ref _dueDate, value); }
        }

        private ValidatableObject<DateTime> _notificationDate;
        public ValidatableObject<DateTime> NotificationDate
        {
            get { return _notificationDate; }
            set { SetProperty(ref _notificationDate, value); }
        }

        /// <summary>
        /// IsReoccuring and all seven weekday flags start true, so a new reminder defaults to a
        /// weekly reminder on every day.
        /// </summary>
        private bool _isReoccuring = true;
        public bool IsReoccuring
        {
            get { return _isReoccuring; }
            set { SetProperty(ref _isReoccuring, value); }
        }

        private bool _sunday = true;
        public bool Sunday
        {
            get { return _sunday; }
            set { SetProperty(ref _sunday, value); }
        }

        private bool _monday = true;
        public bool Monday
        {
            get { return _monday; }
            set { SetProperty(ref _monday, value); }
        }

        private bool _tuesday = true;
        public bool Tuesday
        {
            get { return _tuesday; }
            set { SetProperty(ref _tuesday, value); }
        }

        private bool _wednesday = true;
        public bool Wednesday
        {
            get { return _wednesday; }
            set { SetProperty(ref _wednesday, value); }
        }

        private bool _thursday = true;
        public bool Thursday
        {
            get { return _thursday; }
            set { SetProperty(ref _thursday, value); }
        }

        private bool _friday = true;
        public bool Friday
        {
            get { return _friday; }
            set { SetProperty(ref _friday, value); }
        }

        private bool _saturday = true;
        public bool Saturday
        {
            get { return _saturday; }
            set { SetProperty(ref _saturday, value); }
        }


        private bool _isWeekdayValid;
        public bool IsWeekdayValid
        {
            get { return _isWeekdayValid; }
            set { SetProperty(ref _isWeekdayValid, value); }
        }

        private string _title; 
        public string Title 
        { 
            get { return _title; } 
            set { SetProperty(ref _title, value); }
        }

        private bool _isExistingReminder; 
        public bool IsExistingReminder 
        { 
            get { return _isExistingReminder; } 
            set { SetProperty(ref _isExistingReminder, value); }
        }

        private bool _hasPregnancy;
        public bool HasPregnancy
        {
            get { return _hasPregnancy; }
            set { SetProperty(ref _hasPregnancy, value); }
        }

        /// <summary>
        /// Set only when a reminder came in through navigation; Save then updates this same
        /// instance instead of creating one, and replaces it with what SaveReminder returns.
        /// </summary>
        private LocalNotification _existingReminder;
        /// <summary>
        /// Stays null unless exactly one active pregnancy was found, in which case Save stores null
        /// as the PregnancyId.
        /// </summary>
        private PregnancyStatsDto _pregnancy;

        /// <summary>
        /// Each read of this property builds a new command wrapping Save.
        /// </summary>
        public DelegateCommand SaveCommand
        {
            get => new DelegateCommand(Save);
        }

        public DelegateCommand DeleteCommand
        {
            get => new DelegateCommand(Delete);
        }

        public EditReminderPageViewModel(INavigationService navigationService, 
                                   IDialogService dialogService, 
                                   NotificationService notificationService, 
                                   PregnancyService pregnancyService,
                                   AuthService authService,
                                   TranslationService translationService)
                                   : base(navigationService, dialogService, authService, translationService, pregnancyService)
        {
            _notificationService = notificationService;
            _pregnancyService = pregnancyService;
            // Must run before InitializeAsync, which sets Value on the objects created here;
            // without it those writes would hit null references.
            AddValidationRules();
        }

        public async Task InitializeAsync(INavigationParameters parameters)
        {

            var activePregnancies = await _pregnancyService.GetActivePregnancies();
            // Only exactly one active pregnancy counts: with none, or with two or more,
            // HasPregnancy is false and the due date falls back to today.
            if (activePregnancies != null && activePregnancies.Count == 1)
            {
                HasPregnancy = true;
                _pregnancy = activePregnancies.FirstOrDefault();
                DueDate.Value = _pregnancy.DueDateUtc;
            }
            else 
            {
                HasPregnancy = false;
                DueDate.Value = DateTime.Today;
            }

            // The reminder parameter decides between edit mode, which loads the stored values, and
            // add mode, which fills in defaults.
            if (NavParams.GetReminder(parameters) != null)
            {
                Title = _translationService.Translate("EditReminder");

                _existingReminder = NavParams.GetReminder(parameters);
                Sunday = _existingReminder.Sunday;
                Monday = _existingReminder.Monday;
                Tuesday = _existingReminder.Tuesday;
                Wednesday = _existingReminder.Wednesday;
                Thursday = _existingReminder.Thursday;
                Friday = _existingReminder.Friday;
                Saturday = _existingReminder.Saturday;
                // The stored DateTime is split into its time of day and its date part, which Save
                // joins back together.
                NotificationTime.Value = _existingReminder.NotificationTime.TimeOfDay;
                NotificationDate.Value = _existingReminder.NotificationTime.Date;
                IsReoccuring = _existingReminder.IsReoccuring;
                IsExistingReminder = true;
            }
            else 
            {
                Title = _translationService.Translate("AddReminder");

                var date = DateTime.Now;
                // Drops the seconds, so a current time of 14:37:52 becomes 14:37:00.
                NotificationTime.Value = new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, 0).TimeOfDay;
                NotificationDate.Value = DateTime.Today;
            }

            CurrentState = Xamarin.CommunityToolkit.UI.Views.LayoutState.None;

            // The message is shown on every initialization, in both add and edit mode.
            ShowMessage(_translationService.Translate("Remember"), _translationService.Translate("SameTimeMessage"));
        }

        private void AddValidationRules()
        {
            NotificationDate = new ValidatableObject<DateTime>(nameof(NotificationDate));
            // The notification date and the due date share the upcoming-date rule, while the time
            // gets its own upcoming-time rule.
            NotificationDate.AddValidation(new IsUpcomingDateValidation(_translationService));

            NotificationTime = new ValidatableObject<TimeSpan>(nameof(NotificationTime));
            NotificationTime.AddValidation(new IsUpcomingTimeValidation(_translationService));

            DueDate = new ValidatableObject<DateTime>(nameof(DueDate));
            DueDate.AddValidation(new IsUpcomingDateValidation(_translationService));

            // ValidateForm sets IsWeekdayValid to true when at least one day is selected; true here
            // matches the all-days default.
            IsWeekdayValid = true;
        }

        /// <summary>
        /// Returns whether Save may proceed. The one-time path checks the date and time, while the
        /// weekly path checks only that at least one weekday is selected.
        /// </summary>
        private bool ValidateForm()
        {
            if (!IsReoccuring)
            {
                var dateValid = NotificationDate.Validate();
                // The time rule applies only when the date is today, so a date of tomorrow with a
                // time earlier than now is accepted.
                var timeValid = NotificationDate.Value.Date == DateTime.Today ? NotificationTime.Validate() : true;

                return dateValid && timeValid;
            }

            var weekday = Sunday ||                                 
                          Monday ||
                          Tuesday ||
                          Wednesday ||
                          Thursday ||
                          Friday ||
                          Saturday;

            // Only the weekly path updates IsWeekdayValid; the one-time path leaves it as it was.
            IsWeekdayValid = weekday;

            return weekday;
        }

        /// <summary>
        /// Deleting a new, unsaved reminder just navigates back. The list is reached through an
        /// absolute URI, so the navigation stack is rebuilt down to the reminder list page.
        /// </summary>
        public async void Delete()
        {
            if (_existingReminder != null) 
            {
                await _notificationService.DeleteReminder(_existingReminder);
            }

            await _navigationService.NavigateAsync("DraletoApp:///DraletoMasterDetailPage/DraletoNavigationPage/ReminderListPage");
        }

        private async void Save()
        {
            // When validation fails nothing is saved and the page stays open; the validated
            // objects and IsWeekdayValid hold the result.
            if (ValidateForm())
            {
                CurrentState = Xamarin.CommunityToolkit.UI.Views.LayoutState.Loading;

                // In edit mode this writes straight into the reminder object received through
                // navigation.
                var reminder = _existingReminder ?? new LocalNotification();
                reminder.UserId = Settings.Authentication.CurrentUserId;
                reminder.PregnancyId = _pregnancy?.PregnancyId;
                reminder.IsReoccuring = IsReoccuring;

                // Joins the date part with the time of day, so a date of the 5th and a time of
                // 14:30 give 14:30 on the 5th.
                reminder.NotificationTime = NotificationDate.Value.Date.Add(NotificationTime.Value);

                if (reminder.IsReoccuring)
                {
                    reminder.Sunday = Sunday;
                    reminder.Monday = Monday;
                    reminder.Tuesday = Tuesday;
                    reminder.Wednesday = Wednesday;
                    reminder.Thursday = Thursday;
                    reminder.Friday = Friday;
                    reminder.Saturday = Saturday;
                }
                else 
                {
                    // One-time reminders are stored with every weekday cleared, whatever the
                    // toggles show.
                    reminder.Sunday = false;
                    reminder.Monday = false;
                    reminder.Tuesday = false;
                    reminder.Wednesday = false;
                    reminder.Thursday = false;
                    reminder.Friday = false;
                    reminder.Saturday = false;
                }

                // The second argument is the due date for weekly reminders and the reminder's own
                // date for one-time reminders.
                _existingReminder = await _notificationService.SaveReminder(reminder, reminder.IsReoccuring ? DueDate.Value : reminder.NotificationTime.Date);

                await _navigationService.NavigateAsync("DraletoApp:///DraletoMasterDetailPage/DraletoNavigationPage/ReminderListPage");
                // The loading state is cleared only after navigation completes.
                CurrentState = Xamarin.CommunityToolkit.UI.Views.LayoutState.None;
            }
        }
    }
}
