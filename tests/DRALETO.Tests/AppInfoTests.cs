/*
 * Checks the about page, the developer options, sharing and donating from the side menu, the store
 * review prompt and the version checks made at start. Each test first sets the global Settings
 * through NothingDue or ReviewDue, so that only the prompt under test can appear when the app
 * starts. It then drives pages through Act and Shown and checks the console lines that stand for
 * device actions. WithVersions swaps the server's reported versions for one test and puts them
 * back afterwards.
 */
using Android.OS;
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Database.Objects;
using DRALETO.Mobile.Database.Repositories;
using DRALETO.Mobile.Services;
using DRALETO.Mobile.ViewModels;
using DRALETO.Mobile.Views;
using DraletoApi;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace DRALETO.Tests
{
    /// <summary>
    /// The about page, developer options, rating and sharing the app, and the version check at start.
    /// </summary>
    [Collection(AppCollection.Name)]
    public class AppInfoTests
    {
        /// <summary>
        /// The console line that both the retired page and the update dialog must write when
        /// sending the user to the store.
        /// </summary>
        private const string StorePage = "[Launcher] open https://play.google.com/store/apps/details?id=org.norvavo.countthekicks";

        private readonly AppFixture _app;
        /// <summary>
        /// Read from SettingsService in the constructor; xUnit builds a new instance for each test,
        /// and Resolve starts the app first if it is not running.
        /// </summary>
        private readonly string _version;
        private readonly string _build;

        public AppInfoTests(AppFixture app)
        {
            _app = app;
            _version = app.Resolve<SettingsService>().GetAppVersion();
            _build = app.Resolve<SettingsService>().GetAppBuild();
        }

        [Fact]
        public void AboutShowsVersionAndApiOpensTheWebsiteAndTheVersionTurnsDeveloperOptionsOnUntilTurnedOff()
        {
            // Turned off first, since the flag is global and stays as an earlier test in the
            // shared collection left it.
            Settings.Devloper.DevOptionsEnabled = false;
            NothingDue();
            _app.Home();
            _app.Menu("About");

            var about = _app.Shown<AboutPageViewModel>();
            // The version text is the version followed by the build in parentheses; version 1.2
            // with build 34 gives "1.2 (34)".
            Assert.Equal($"{_version} ({_build})", about.Version);
            // The endpoint shown must be the API address the fixture set for the app.
            Assert.Equal(Environment.GetEnvironmentVariable("DRALETO_API_URL"), about.UrlEndpoint);
            _app.Output(() => about.VisitWebsiteCommand.Execute(), "[OpenUri] https://www.charity.example/");

            _app.Act(() => about.DevOptionsCommand.Execute());
            var devOptions = _app.Shown<DevOptionsPageViewModel>();
            Assert.True(Settings.Devloper.DevOptionsEnabled);

            // Turning developer options off shows a message; once it is closed the home page is
            // shown and the flag is false.
            _app.Act(() => devOptions.DisableDevOptionsCommand.Execute());
            CloseMessage();
            _app.WaitFor<LandingPage>();
            Assert.False(Settings.Devloper.DevOptionsEnabled);
        }

        [Fact]
        public void DeveloperOptionsShowTheFactsAndCheckAndRefreshTheToken()
        {
            NothingDue();
            _app.Home();
            // SignUp runs after Home so the developer page shows a signed-in user and a token.
            _app.SignUp();
            var token = Settings.Authentication.Token;
            var devOptions = OpenDevOptions();

            Assert.Contains($"API Url: {Environment.GetEnvironmentVariable("DRALETO_API_URL")}", devOptions.EnvironmentText);
            Assert.Contains($"User Id: {Settings.Authentication.CurrentUserId}", devOptions.UserInfo);
            Assert.Contains($"Id: {Plugin.DeviceInfo.CrossDeviceInfo.Current.Id}", devOptions.DeviceInfo);

            _app.Act(() => devOptions.ValidateTokenCommand.Execute());
            CloseMessage();
            // The token check answers first with a message and then in TokenSyncText; the text
            // itself is used as the failure message.
            Assert.True(Looper.RunUntil(() => devOptions.TokenSyncText.Contains("Status: Valid"), AppFixture.Timeout), devOptions.TokenSyncText);

            _app.Act(() => devOptions.RefreshTokenCommand.Execute());
            var message = _app.Shown<MessageDialogPageViewModel>();
            Assert.NotEqual(token, Settings.Authentication.Token);
            // The stored token is JSON holding a UserTokenDto. After the refresh it must differ
            // from the token read before, and the token inside it must appear in the message.
            Assert.Contains(Newtonsoft.Json.JsonConvert.DeserializeObject<UserTokenDto>(Settings.Authentication.Token).Token, message.Message);
            _app.Act(() => message.CloseDialogCommand.Execute());
        }

        [Fact]
        public void DeveloperOptionsListRemindersSendATestNotificationAndShowTheLastCrash()
        {
            NothingDue();
            _app.Home();
            // A one-time reminder a day ahead, saved through the service, must show up in the
            // developer list.
            var reminder = new LocalNotification { NotificationTime = DateTime.Now.AddDays(1), IsReoccuring = false };
            System.Threading.Tasks.Task.Run(() => _app.Resolve<NotificationService>().SaveReminder(reminder, reminder.NotificationTime.Date)).Wait();
            var devOptions = OpenDevOptions();

            // Entries are matched by the reminder time formatted with DateTime's default ToString.
            Assert.True(Looper.RunUntil(() => devOptions.Notifications?.Any(n => n.QuestionText == $"{reminder.NotificationTime}") == true, AppFixture.Timeout));
            Assert.Contains("Reg Notification Count: 1", devOptions.Notifications.First(n => n.QuestionText == $"{reminder.NotificationTime}").AnswerText);

            // The test notification uses the id just below the reserved maximum; removing it first
            // means finding it afterwards proves the command posted it.
            var test = RegisteredLocalNotificationRepository.MAX_RESERVED_NOTIFICATION_ID - 1;
            Android.App.NotificationManager.Shown.Remove(test);
            _app.Act(() => devOptions.CreateLocalNotificationCommand.Execute());
            Assert.True(Looper.RunUntil(() => Android.App.NotificationManager.Shown.ContainsKey(test), AppFixture.Timeout));

            _app.Act(() => devOptions.ViewAppCrashCommand.Execute());
            Assert.StartsWith("Sorry, no crash to load.", _app.Shown<MessageDialogPageViewModel>().Message);
            CloseMessage();
        }

        [Fact]
        public void ClearingAllDataSignsOutForgetsRemindersAndStartsOver()
        {
            NothingDue();
            _app.Home();
            _app.SignUp();
            var reminder = new LocalNotification { NotificationTime = DateTime.Now.AddDays(1), IsReoccuring = false };
            System.Threading.Tasks.Task.Run(() => _app.Resolve<NotificationService>().SaveReminder(reminder, reminder.NotificationTime.Date)).Wait();
            var devOptions = OpenDevOptions();

            _app.Act(() => devOptions.ClearDataCommand.Execute());
            _app.Act(() => _app.Shown<PromptDialogPageViewModel>().PositiveCommand.Execute());
            // Clearing all data resets the first-run state, so waiting for EulaAccepted to turn
            // false marks the end of the clearing.
            Assert.True(Looper.RunUntil(() => !Settings.ApplicationStatus.EulaAccepted, AppFixture.Timeout));
            Assert.Equal(int.MinValue, Settings.Authentication.CurrentUserId);
            Assert.Empty(System.Threading.Tasks.Task.Run(() => _app.Resolve<LocalNotificationRepository>().GetAllLocalNotifications()).Result);
            Assert.False(Settings.Devloper.DevOptionsEnabled);
        }

        [Fact]
        public void ReviewPromptWhenDueOpensTheStorePageOrIsDeclined()
        {
            // ReviewDue makes the prompt appear over the home page; accepting it must write the
            // store review line and record a given review.
            ReviewDue();
            _app.Home();
            _app.Output(() => _app.Shown<PromptDialogPageViewModel>().PositiveCommand.Execute(), "[StoreReview] open review page of org.norvavo.countthekicks");
            Assert.True(Settings.ApplicationStatus.HasGivenReview);

            // The second round declines: the prompt has the WhatDoYouThink title, records today's
            // UTC date, and writes nothing to the store.
            ReviewDue();
            _app.Home();
            var prompt = _app.Shown<PromptDialogPageViewModel>();
            Assert.Equal(_app.Resolve<TranslationService>().Translate("WhatDoYouThink"), prompt.Title);
            Assert.Equal(DateTime.UtcNow.Date, Settings.ApplicationStatus.LastReviewPromptDate.Date);
            Assert.DoesNotContain("[StoreReview]", _app.Output(() => prompt.NegativeCommand.Execute()));
            _app.WaitFor<LandingPage>();

            // A third start on the same day shows no prompt: after a second of pumping the home
            // page is still shown.
            _app.Home();
            Looper.Pump(TimeSpan.FromSeconds(1));
            _app.WaitFor<LandingPage>();
        }

        [Fact]
        public void ReviewIsDueAfterFiveSessionsOnceADayUntilAnswered()
        {
            var appStore = _app.Resolve<AppStoreService>();
            ReviewDue();
            // Five sessions, no review given and no earlier prompt make the review due; Result
            // blocks on the check.
            Assert.True(appStore.ShouldPromptForReview().Result);

            // A prompt already shown today makes it not due.
            Settings.ApplicationStatus.LastReviewPromptDate = DateTime.UtcNow;
            Assert.False(appStore.ShouldPromptForReview().Result);

            ReviewDue();
            // Dropping one of the five sessions leaves four, which is not enough.
            Settings.KickData.RecentKickSessions = Settings.KickData.RecentKickSessions.Skip(1).ToList();
            Assert.False(appStore.ShouldPromptForReview().Result);

            ReviewDue();
            // Declining the review also stops it from being due.
            appStore.DeclineStoreReview();
            Assert.False(appStore.ShouldPromptForReview().Result);
        }

        [Fact]
        public void SideMenuSharesTheAppWithTheServersTextAndOpensDonations()
        {
            NothingDue();
            _app.Home();
            // The expected share text comes from the server's content for the current language,
            // joined with the app link by " | ".
            var share = _app.Store.Content(Settings.Language).AppShare;
            _app.Output(() => _app.Menu("ShareApp"), $"{share.Title} | {share.Message} | https://www.babymovement.example/");
            _app.Output(() => _app.Menu("Donate"), "[OpenUri] https://www.charity.example/donate/");
        }

        [Fact]
        public void RetiredVersionShowsOnlyTheRetiredPageWhichOpensTheStore()
        {
            // The store reports latest 3.0 and oldest supported 2.0; the retired page replaces the
            // whole main page instead of showing inside the shell.
            WithVersions("3.0", "2.0", () =>
            {
                _app.Start();
                _app.WaitFor<RetiredAppPage>();
                Assert.IsType<RetiredAppPage>(Xamarin.Forms.Application.Current.MainPage);
                _app.Output(() => _app.Shown<RetiredAppPageViewModel>().UpdateCommand.Execute(), StorePage);
            });
        }

        [Fact]
        public void NewerVersionOffersTheUpdateOverTheHomePage()
        {
            // Latest 2.0 and oldest supported 1.0 bring up the update dialog over the home page.
            // The first start takes the update, the second closes the dialog, and both end on the
            // home page.
            WithVersions("2.0", "1.0", () =>
            {
                _app.Start();
                _app.Output(() => _app.Shown<UpdateAvailableDialogPageViewModel>().UpdateCommand.Execute(), StorePage);
                _app.WaitFor<LandingPage>();

                _app.Start();
                _app.Act(() => _app.Shown<UpdateAvailableDialogPageViewModel>().CloseCommand.Execute());
                _app.WaitFor<LandingPage>();
            });
        }

        [Fact]
        public void WhatIsNewShowsOnTheFirstLaunchOfABuildOnly()
        {
            NothingDue();
            // The current version is listed with a different build, which counts as the first
            // launch of this build; the "0.9" entry must be kept.
            Settings.AppVersion.BuildHistory = new Dictionary<string, string> { { "0.9", "7" }, { _version, "older build" } };

            _app.Start();
            _app.Act(() => _app.Shown<MovementStrengthDialogPageViewModel>().CloseCommand.Execute());
            _app.WaitFor<LandingPage>();
            // Once the dialog is closed, the history records the current build next to the older
            // entry.
            Assert.Equal(new Dictionary<string, string> { { "0.9", "7" }, { _version, _build } }, Settings.AppVersion.BuildHistory);

            // A second start of the same build shows no dialog; the repeated wait after a
            // one-second pump checks that nothing appeared late.
            _app.Start();
            _app.WaitFor<LandingPage>();
            Looper.Pump(TimeSpan.FromSeconds(1));
            _app.WaitFor<LandingPage>();
        }

        /// <summary>
        /// Opens the developer options from the side menu, as once they are turned on.
        /// </summary>
        private DevOptionsPageViewModel OpenDevOptions()
        {
            // Set first so the side menu can offer the entry that Menu looks for; Menu's Single
            // fails if no entry has that title.
            Settings.Devloper.DevOptionsEnabled = true;
            _app.Menu("DevOptions");
            return _app.Shown<DevOptionsPageViewModel>();
        }

        private void CloseMessage() => _app.Act(() => _app.Shown<MessageDialogPageViewModel>().CloseDialogCommand.Execute());

        /// <summary>
        /// Five counts on the phone, signed out, no review given or asked for yet.
        /// </summary>
        private void ReviewDue()
        {
            // A prompt date of DateTime.MinValue means no earlier prompt counts as today.
            NothingDue();
            Settings.KickData.RecentKickSessions = Enumerable.Range(0, 5).Select(_ => new KickSessionDto { Id = Guid.NewGuid() }).ToList();
            Settings.ApplicationStatus.HasGivenReview = false;
            Settings.ApplicationStatus.LastReviewPromptDate = DateTime.MinValue;
        }

        /// <summary>
        /// Past the first run, signed out, with nothing the home page would offer at start.
        /// </summary>
        private void NothingDue()
        {
            // Each setting keeps one start prompt away: first run, what's new (the history holds
            // the current build), review and reminders; the app is also signed out with no active
            // pregnancies.
            Settings.ApplicationStatus.EulaAccepted = true;
            Settings.ApplicationStatus.HowToShown = true;
            Settings.AppVersion.BuildHistory = new Dictionary<string, string> { { _version, _build } };
            Settings.ApplicationStatus.HasGivenReview = true;
            Settings.ApplicationStatus.HasAskedAboutReminders = true;
            Settings.Authentication.CurrentUserId = int.MinValue;
            Settings.KickData.ActivePregnancies = null;
        }

        private void WithVersions(string latest, string oldestSupported, Action test)
        {
            NothingDue();
            // The server's versions are restored in finally, so later tests in the shared fixture
            // see the originals even when this one fails.
            var versions = _app.Store.AppVersions;
            _app.Store.AppVersions = new AppVersions(new Version(latest), new Version(oldestSupported));
            try
            {
                test();
            }
            finally
            {
                _app.Store.AppVersions = versions;
            }
        }
    }
}
