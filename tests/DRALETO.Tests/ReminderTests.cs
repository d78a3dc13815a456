/*
 * Drives the reminder screens through the AppFixture shared by the test collection. Tests create,
 * move and delete reminders through view-model commands, then check the stored LocalNotification
 * records, the fake Android notification and alarm managers, and tracked analytics events. Each
 * step runs through _app.Act, and waits use Looper.RunUntil, so work the app posts to its looper
 * finishes before any assertion. OpenReminders, AddReminder and SaveReminder chain together: they
 * open the list from the side menu and open a row. They then dismiss the message dialog that
 * appears first, fill the form through a setter delegate, save, and wait for a fresh list page
 * before reading the reminder back from NotificationService.
 */
using Android.App;
using Android.OS;
using AndroidX.Core.App;
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Database.Objects;
using DRALETO.Mobile.Database.Repositories;
using DRALETO.Mobile.Services;
using DRALETO.Mobile.ViewModels;
using DRALETO.Mobile.ViewModels.Count;
using DRALETO.Mobile.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace DRALETO.Tests
{
    /// <summary>
    /// Joining the collection gives this class the same AppFixture instance as the other classes in
    /// it, and xUnit runs the collection's tests one at a time, so shared Settings and fakes are
    /// not touched concurrently.
    /// </summary>
    [Collection(AppCollection.Name)]
    public class ReminderTests
    {
        private readonly AppFixture _app;

        public ReminderTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void OneTimeReminderMovedToInAMomentIsShownThenAndItsTapOpensTheApp()
        {
            OpenReminders();
            // The reminder is first set five minutes ahead and then moved to four seconds ahead,
            // so a notification can only fire on time if saving the edit replaced the first
            // registration.
            var reminder = AddReminder(OneTime(DateTime.Now.AddMinutes(5)));
            var list = _app.Shown<ReminderListPageViewModel>();
            var at = DateTime.Now.AddSeconds(4);
            // The list page is rebuilt after each save, so the row is looked up again on the page
            // now shown, matched by the reminder's Id.
            reminder = SaveReminder(list.Reminders.Single(r => r.Reminder?.Id == reminder.Id), OneTime(at));

            // Single also checks that moving a one-time reminder leaves exactly one registered
            // occurrence.
            var occurrence = reminder.RegisteredLocalNotifications.Single();
            Assert.Equal(at, occurrence.DateAndTime);
            // Polls the looper until the fake NotificationManager holds a notification under the
            // occurrence's device id, failing after AppFixture.Timeout.
            Assert.True(Looper.RunUntil(() => NotificationManager.Shown.ContainsKey(occurrence.RegisteredDeviceNotificationId), AppFixture.Timeout));
            var notification = NotificationManager.Shown[occurrence.RegisteredDeviceNotificationId];
            Assert.Equal((_app.Translate("TimeToKick"), occurrence.Message), (notification.Title, notification.Text));
            // When is compared in Unix milliseconds of the local time at, converted through
            // DateTimeOffset, so it has to match to the millisecond.
            Assert.Equal(new DateTimeOffset(at).ToUnixTimeMilliseconds(), notification.When);

            Assert.Equal(typeof(DRALETO.Mobile.Droid.SplashActivity), notification.ContentIntent.Intent.Component);
            // Counting before the tap makes the check one new event, whatever earlier tests in the
            // shared fixture already tracked.
            var launches = Microsoft.AppCenter.Analytics.Analytics.TrackedEvents.Count(e => e.Name == "LaunchedFromNotification");
            // Sending the content intent on the looper stands in for the user tapping the
            // notification.
            Looper.Run(() => notification.ContentIntent.Send());
            _app.WaitFor<LandingPage>();
            Assert.Equal(launches + 1, Microsoft.AppCenter.Analytics.Analytics.TrackedEvents.Count(e => e.Name == "LaunchedFromNotification"));
        }

        [Fact]
        public void WeeklyReminderIsKeptForEachChosenDayUntilThreeWeeksPastTheDueDate()
        {
            Settings.KickData.ActivePregnancies = null;
            OpenReminders();
            // Range(0, 62) runs from today to day 61, which is the due date (day 40) plus 21 days.
            // So the expected dates are every Monday and Thursday up to three weeks past the due
            // date, inclusive.
            var due = DateTime.Today.AddDays(40);
            var reminder = AddReminder(e =>
            {
                e.DueDate.Value = due;
                // Only five days are cleared; the expected dates below show Monday and Thursday
                // stay chosen.
                e.Sunday = e.Tuesday = e.Wednesday = e.Friday = e.Saturday = false;
            });

            var days = Enumerable.Range(0, 62).Select(d => DateTime.Today.AddDays(d))
                .Where(d => d.DayOfWeek == DayOfWeek.Monday || d.DayOfWeek == DayOfWeek.Thursday);
            // Dates are sorted before comparing, and Equal compares element by element, so a
            // missing or doubled day fails.
            Assert.Equal(days, reminder.RegisteredLocalNotifications.Select(n => n.DateAndTime.Date).OrderBy(d => d));
            Assert.All(reminder.RegisteredLocalNotifications, n => Assert.Equal(reminder.NotificationTime.TimeOfDay, n.DateAndTime.TimeOfDay));

            // The phone restarts and loses its alarms; the next start of the app sets the coming ones again.
            var coming = reminder.RegisteredLocalNotifications.Where(n => n.DateAndTime > DateTime.Now && n.DateAndTime < DateTime.Today.AddDays(8)).Select(n => n.RegisteredDeviceNotificationId).ToList();
            // ToList snapshots Pending so Cancel can remove alarms while the list is being walked;
            // a fresh AlarmManager cancels each one.
            Looper.Run(() => AlarmManager.Pending.ToList().ForEach(new AlarmManager().Cancel));
            _app.Start();
            // Only occurrences from now until the end of the coming week are expected back. Alarms
            // are matched by their notification_id int extra, read as -1 when absent.
            Assert.True(Looper.RunUntil(() => coming.All(id => AlarmManager.Pending.Any(p => p.Intent.GetIntExtra("notification_id", -1) == id)), AppFixture.Timeout));
        }

        [Fact]
        public void MovedAndDeletedRemindersNoLongerFire()
        {
            OpenReminders();
            // Eight seconds leaves time to move one reminder and delete the other before either
            // would fire.
            var soon = DateTime.Now.AddSeconds(8);
            var moved = AddReminder(OneTime(soon));
            var deleted = AddReminder(OneTime(soon));
            // Device ids are collected now, while both records still carry their registrations.
            var ids = moved.RegisteredLocalNotifications.Concat(deleted.RegisteredLocalNotifications).Select(n => n.RegisteredDeviceNotificationId).ToList();

            var list = _app.Shown<ReminderListPageViewModel>();
            moved = SaveReminder(list.Reminders.Single(r => r.Reminder?.Id == moved.Id), OneTime(soon.AddDays(1)));
            // The moved reminder is pushed exactly one day later, keeping the same time of day.
            Assert.Equal(soon.AddDays(1), moved.RegisteredLocalNotifications.Single().DateAndTime);

            list = _app.Shown<ReminderListPageViewModel>();
            _app.Act(() => list.Reminders.Single(r => r.Reminder?.Id == deleted.Id).OpenReminderCommand.Execute());
            // The edit page is reached only after the message dialog that follows opening a row is
            // closed, as in SaveReminder.
            _app.Act(() => _app.Shown<MessageDialogPageViewModel>().CloseDialogCommand.Execute());
            _app.Act(() => _app.Shown<EditReminderPageViewModel>().DeleteCommand.Execute());
            Assert.DoesNotContain(Reminders(), r => r.Id == deleted.Id);

            // RunUntil must return false: the wait lasts until two seconds past the original time,
            // and no old id may show up in that window.
            Assert.False(Looper.RunUntil(() => ids.Any(NotificationManager.Shown.ContainsKey), soon.AddSeconds(2) - DateTime.Now));
        }

        [Fact]
        public void PastTimesAndWeeksWithoutADayAreRefused()
        {
            OpenReminders();
            var before = Reminders().Count;
            _app.Act(() => _app.Shown<ReminderListPageViewModel>().AddReminderCommand.Execute());
            _app.Act(() => _app.Shown<MessageDialogPageViewModel>().CloseDialogCommand.Execute());
            var edit = _app.Shown<EditReminderPageViewModel>();

            // Today's date with its midnight time of day is already past, so the time must fail
            // the upcoming check.
            _app.Act(() => OneTime(DateTime.Today)(edit));
            _app.Act(() => edit.SaveCommand.Execute());
            Assert.False(edit.NotificationTime.IsValid);
            Assert.Equal(_app.Translate("MustBeUpcomingTime"), edit.NotificationTime.ErrorMessage);

            _app.Act(() =>
            {
                edit.IsReoccuring = true;
                // A recurring reminder with every weekday cleared must be refused.
                edit.Sunday = edit.Monday = edit.Tuesday = edit.Wednesday = edit.Thursday = edit.Friday = edit.Saturday = false;
            });
            _app.Act(() => edit.SaveCommand.Execute());
            Assert.False(edit.IsWeekdayValid);

            // The app stays on the edit page, and the stored count is unchanged after both refused
            // saves.
            _app.WaitFor<EditReminderPage>();
            Assert.Equal(before, Reminders().Count);
        }

        [Fact]
        public void ReminderListWithNotificationsOffOffersTheirSettings()
        {
            // NotificationsEnabled is a static flag on the fake; the finally block turns it back
            // on so later tests in the shared fixture see notifications enabled.
            NotificationManagerCompat.NotificationsEnabled = false;
            try
            {
                OpenReminders();
                var prompt = _app.Shown<PromptDialogPageViewModel>();
                Assert.Equal(_app.Translate("NotificationsDisabledMessage"), prompt.Message);
                // Output captures what is logged while the command runs; opening the app's
                // notification settings shows up as an [Activity] line.
                var output = _app.Output(() => prompt.PositiveCommand.Execute());
                Assert.Contains("[Activity] android.settings.APP_NOTIFICATION_SETTINGS", output);
            }
            finally
            {
                NotificationManagerCompat.NotificationsEnabled = true;
            }
        }

        [Fact]
        public void HomeAsksOnceAboutRemindersAndOpensTheirList()
        {
            _app.Home();
            _app.SignUp();
            // Resetting the flag after sign-up makes the next Home visit ask about reminders.
            Settings.ApplicationStatus.HasAskedAboutReminders = false;

            _app.Home();
            var prompt = _app.Shown<PromptDialogPageViewModel>();
            Assert.Equal(_app.Translate("AddNewReminderMessage"), prompt.Message);
            _app.Act(() => prompt.PositiveCommand.Execute());
            _app.WaitFor<ReminderListPage>();

            // The second visit goes straight to the landing page, with no prompt left on top.
            _app.Home();
            Assert.IsType<LandingPage>(FormsAppCompatActivity.CurrentPage);
        }

        [Fact]
        public void DailyTipFromTheServerOpensFromHomeRunsItsActionAndIsMarkedShown()
        {
            Settings.Authentication.CurrentUserId = int.MinValue;
            Settings.ApplicationStatus.HasGivenReview = false;
            _app.Home();
            var messages = _app.Resolve<DailyMessageRepository>();
            DailyMessage rate = null;
            // Runs the query on the thread pool and blocks for it, retrying until the daily
            // message with order number 4 is stored.
            Assert.True(Looper.RunUntil(() => (rate = Task.Run(() => messages.GetDailyMessage(Settings.Language, 4)).Result) != null, AppFixture.Timeout));
            Assert.True(rate.IsRateApp);

            var home = _app.Home();
            Assert.NotNull(home.DailyMessage);
            // Replacing home's current message makes the command open the rate-app tip instead of
            // whatever message home chose.
            _app.Act(() => home.DailyMessage = rate);
            _app.Act(() => home.DailyMessageCommand.Execute());
            var tip = _app.Shown<DailyMessagePageViewModel>();
            Assert.Equal((rate.Title, rate.ActionText, true), (tip.Title, tip.ActionText, tip.HasAction));

            _app.Act(() => tip.ActionCommand.Execute());
            _app.WaitFor<LandingPage>();
            Assert.True(Settings.ApplicationStatus.HasGivenReview);
            var history = _app.Resolve<UserDailyMessageHistoryRepository>();
            // The history row for order number 4 must record today as the day it was last shown.
            var shown = Task.Run(() => history.GetUserDailyMessageHistories(0)).Result.Single(h => h.DailyMessageOrderNumber == 4);
            Assert.Equal(DateTime.Today, shown.LastDateShown);
        }

        [Fact]
        public void EachCountedSessionMovesTheNudgesToOneTwoThreeAndFourteenDaysLater()
        {
            Settings.Authentication.CurrentUserId = int.MinValue;
            Settings.KickData.ActivePregnancies = null;
            var home = _app.Home();
            _app.Act(() => home.NavigateToKicksCommand.Execute());
            _app.Act(() => _app.Shown<NumberOfBabiesPageViewModel>().StartCountingCommand.Execute());
            var baby = (CountBabyViewModel)_app.Shown<CountPageViewModel>().Babies.Single();
            // Ten counted kicks end the session and bring up the finalize page read next.
            for (var kick = 1; kick <= 10; kick++)
                _app.Act(() => baby.Count++);
            var finalize = _app.Shown<FinalizeKickSessionPageViewModel>();
            _app.Act(() => finalize.KickStrengths.Single().Strength.Value = 3);
            // The offsets of the scheduled nudges are measured from this moment, taken just before
            // finalizing.
            var counted = DateTime.Now;
            _app.Act(() => finalize.FinalizeKickSessionCommand.Execute());
            _app.Shown<CountResultsPageViewModel>();

            // Keeps pending alarms whose notification_id is 0, 1, 2 or 4, keyed by their title
            // extra. Each value is the time extra (Unix milliseconds) as local time minus the
            // counted moment.
            var nudges = AlarmManager.Pending.Select(p => p.Intent).Where(i => i.GetIntExtra("notification_id", -1) is 0 or 1 or 2 or 4)
                .ToDictionary(i => i.GetStringExtra("title"), i => DateTimeOffset.FromUnixTimeMilliseconds(i.GetLongExtra("time", 0)).LocalDateTime - counted);
            // Each nudge must fall between its whole number of days and 30 seconds later, for
            // example between 14 days and 14 days 30 seconds.
            foreach (var (title, days) in new[] { ("OneDayNoCount", 1), ("TwoDayNoCount", 2), ("ThreeDayNoCount", 3), ("FourteenDayNoCount", 14) })
                Assert.InRange(nudges[_app.Translate(title)], TimeSpan.FromDays(days), TimeSpan.FromDays(days) + TimeSpan.FromSeconds(30));
        }

        /// <summary>
        /// Returns a setter delegate, so it can be handed to AddReminder or SaveReminder or applied
        /// directly to an open edit form.
        /// </summary>
        private static Action<EditReminderPageViewModel> OneTime(DateTime at) => e =>
        {
            e.IsReoccuring = false;
            e.NotificationDate.Value = at.Date;
            e.NotificationTime.Value = at.TimeOfDay;
        };

        private void OpenReminders()
        {
            _app.Home();
            // The side menu's view model is the binding context of the application's main page.
            var menu = (DraletoMasterDetailPageViewModel)Xamarin.Forms.Application.Current.MainPage.BindingContext;
            _app.Act(() => menu.SelectedMenuItem = menu.MenuItems.Single(i => i.Title == _app.Translate("Reminders")));
            // Waits until the looper is idle so the reminder list has loaded before it is read.
            Looper.RunUntilIdle(AppFixture.Timeout);
        }

        /// <summary>
        /// Blocks on NotificationService for the current user's reminders as stored.
        /// </summary>
        private IList<LocalNotification> Reminders() =>
            Task.Run(() => _app.Resolve<NotificationService>().GetLocalReminders(Settings.Authentication.CurrentUserId)).Result;

        /// <summary>
        /// AddReminder passes the list's last row to SaveReminder.
        /// </summary>
        private LocalNotification AddReminder(Action<EditReminderPageViewModel> set) =>
            SaveReminder(_app.Shown<ReminderListPageViewModel>().Reminders.Last(), set);

        /// <summary>
        /// Opens the row's reminder (the last row adds one), fills the form and saves it; returns
        /// the reminder as stored.
        /// </summary>
        private LocalNotification SaveReminder(LocalReminderViewCellViewModel row, Action<EditReminderPageViewModel> set)
        {
            // Ids stored before saving let a newly added reminder be found as the one id not in
            // this list.
            var before = Reminders().Select(r => r.Id).ToList();
            // The current page is kept so the wait below accepts only a different ReminderListPage
            // instance, not the one shown before editing.
            var listPage = FormsAppCompatActivity.CurrentPage;
            _app.Act(() => row.OpenReminderCommand.Execute());
            _app.Act(() => _app.Shown<MessageDialogPageViewModel>().CloseDialogCommand.Execute());
            var edit = _app.Shown<EditReminderPageViewModel>();
            _app.Act(() => set(edit));
            _app.Act(() => edit.SaveCommand.Execute());
            Assert.True(Looper.RunUntil(() => FormsAppCompatActivity.CurrentPage is ReminderListPage page && page != listPage
                && (page.BindingContext as ReminderListPageViewModel)?.Reminders != null, AppFixture.Timeout));
            // Matches either the edited row's reminder or the single new id; for the adding row,
            // Reminder?.Id is null, so only the new-id branch can match.
            return Reminders().Single(r => row.Reminder?.Id == r.Id || !before.Contains(r.Id));
        }
    }
}
