/*
 * Covers pregnancies from adding and editing them to finishing, reactivating and deleting them,
 * along with the kick history built on their sessions. Each test begins with `SignedInHome`, which
 * clears the kick data and signs up a fresh account. Tests then create pregnancies through
 * `PregnancyService`, or through the app's pages, and seed sessions straight into the fixture's
 * store. The store is read back under a lock on the store object, to compare server state with
 * `Settings.KickData` and the shown view models. Alarms are read from the intents handed to
 * `AlarmManager`, picked out by their `notification_id` extra.
 */
using Android.App;
using Android.OS;
using DRALETO.DTO;
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Services;
using DRALETO.Mobile.ViewModels;
using DRALETO.Mobile.ViewModels.Count;
using DRALETO.Mobile.Views;
using DraletoApi;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace DRALETO.Tests
{
    [Collection(AppCollection.Name)]
    public class PregnancyTests
    {
        private readonly AppFixture _app;

        public PregnancyTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void TwinsCountedBeforeTheirPregnancyExistsAreLinkedToItWhenItIsAdded()
        {
            var home = SignedInHome();
            // A two-baby session from the day before, with no pregnancy, placed among the phone's
            // recent sessions. Adding the pregnancy later must also bring this session to the
            // server under it.
            var earlier = new KickSessionDto { Id = Guid.NewGuid(), SessionTime = DateTime.UtcNow.AddDays(-1), BabyKicks = new[] { 0, 1 }.Select(i => new BabyKicksDto { BabyIndex = i }).ToList() };
            Settings.KickData.RecentKickSessions = new List<KickSessionDto> { earlier };
            _app.Act(() => home.NavigateToKicksCommand.Execute());
            var number = _app.Shown<NumberOfBabiesPageViewModel>();
            // One increase from the default single baby makes twins.
            _app.Act(() => number.IncreaseCommand.Execute());
            _app.Act(() => number.StartCountingCommand.Execute());
            foreach (CountBabyViewModel baby in _app.Shown<CountPageViewModel>().Babies)
                _app.Act(() => baby.Count = 10);
            var finalize = _app.Shown<FinalizeKickSessionPageViewModel>();
            _app.Act(() => finalize.KickStrengths.ToList().ForEach(k => k.Strength.Value = 3));
            _app.Act(() => finalize.FinalizeKickSessionCommand.Execute());

            var edit = _app.Shown<EditPregnancyPageViewModel>();
            // The edit page offers one name field for each counted baby.
            Assert.Equal(2, edit.Babies.Count);
            var due = DateTime.Today.AddDays(90);
            _app.Act(() =>
            {
                edit.DueDate.Value = due;
                edit.Babies[0].Name.Value = "Ada";
                edit.Babies[1].Name.Value = "Ben";
            });
            _app.Act(() => edit.SaveCommand.Execute());

            Assert.Equal(new[] { "Ada", "Ben" }, _app.Shown<CountResultsPageViewModel>().Babies.Select(b => b.TagTitle));
            var pregnancy = Server().Single();
            Assert.Equal(new[] { "Ada", "Ben" }, pregnancy.Babies.OrderBy(b => b.BabyIndex).Select(b => b.Name));
            Assert.Equal(pregnancy.Id, Settings.KickData.ActivePregnancies.Single().PregnancyId);
            // Two sessions under the new pregnancy means both the earlier session and the one just
            // counted reached the server. The wait is needed because they arrive after the results
            // page is shown.
            Assert.True(Looper.RunUntil(() => Sessions(pregnancy.Id).Count == 2, AppFixture.Timeout));
            // The new session's kicks, in baby-index order, carry the server ids of the babies
            // just named.
            Assert.Equal(pregnancy.Babies.OrderBy(b => b.BabyIndex).Select(b => b.Id), Sessions(pregnancy.Id).Single(s => s.Id != earlier.Id).BabyKicks.OrderBy(k => k.BabyIndex).Select(k => k.BabyId));
            // Notification 3 is expected at noon on the due date and notification 5 at noon
            // fourteen days later. Both are local times compared in UTC.
            Assert.Equal(due.AddHours(12).ToUniversalTime(), AlarmTime(3));
            Assert.Equal(due.AddDays(14).AddHours(12).ToUniversalTime(), AlarmTime(5));
        }

        [Fact]
        public void EditingRefusesAMissingNameThenSavesTheCorrection()
        {
            SignedInHome();
            var pregnancy = AddPregnancy(DateTime.Today.AddDays(30), "Ada");
            var info = OpenPregnancy(pregnancy.PregnancyId);
            _app.Act(() => Item(info, "EditPregnancy").OpenActionCommand.Execute());
            var edit = _app.Shown<EditPregnancyPageViewModel>();

            // A name of only a space counts as missing, so the save is refused with the
            // required-field message and the server keeps the old name.
            _app.Act(() => edit.Babies[0].Name.Value = " ");
            _app.Act(() => edit.SaveCommand.Execute());
            Assert.Equal(_app.Translate("FieldIsRequired"), edit.Babies[0].Name.ErrorMessage);
            Assert.Equal("Ada", Server().Single().Babies.Single().Name);

            _app.Offline(() =>
            {
                _app.Act(() => { edit.Babies[0].Name.Value = "Ida"; edit.SaveCommand.Execute(); });
                // Saving while offline shows an error dialog, and the edit page goes back to None,
                // so it can be saved again.
                Assert.Equal(_app.Translate("ErrorTitle"), _app.Shown<MessageDialogPageViewModel>().Title);
            });
            Assert.Equal(LayoutState.None, edit.CurrentState);
            _app.Act(() => _app.Shown<MessageDialogPageViewModel>().CloseDialogCommand.Execute());

            // Both fields are set again before the real save, with a new due date 40 days ahead.
            _app.Act(() => { edit.DueDate.Value = DateTime.Today.AddDays(40); edit.Babies[0].Name.Value = "Ida"; });
            _app.Act(() => edit.SaveCommand.Execute());
            _app.Shown<PregnancyInfoPageViewModel>();
            // The info page takes on the new name on its own, so the test waits for it.
            Assert.True(Looper.RunUntil(() => info.PregnancyName == "Ida", AppFixture.Timeout));
            Assert.Equal("Ida", Server().Single().Babies.Single().Name);
            // Only the date part is compared, since the server keeps the due date in UTC.
            Assert.Equal(DateTime.Today.AddDays(40), Server().Single().DueDateUtc.Date);
        }

        [Fact]
        public void HomeAsksToFinishAPregnancyPastItsDueDateOnceAndFinishingOpensItsSurvey()
        {
            SignedInHome();
            // A due date two days past with the shown flag cleared makes the restarted app ask to
            // finish the pregnancy.
            var pregnancy = AddPregnancy(DateTime.Today.AddDays(-2), "Ada");
            Settings.ApplicationStatus.ShowedFinishPregnancyMessage = false;
            _app.Start();

            var ask = _app.Shown<PromptDialogPageViewModel>();
            Assert.Equal(_app.Translate("FinishPregnancyQuestion"), ask.Title);
            _app.Act(() => ask.PositiveCommand.Execute());
            var info = _app.Shown<PregnancyInfoPageViewModel>();
            Assert.True(Looper.RunUntil(() => info.MenuItems != null, AppFixture.Timeout));
            _app.Act(() => Item(info, "CompletePregnancy").OpenActionCommand.Execute());
            _app.Offline(() =>
            {
                _app.Act(() => _app.Shown<PromptDialogPageViewModel>().PositiveCommand.Execute());
                Assert.Equal(_app.Translate("ErrorTitle"), _app.Shown<MessageDialogPageViewModel>().Title);
            });
            // After the failed finish the info page returns to None and the pregnancy is still
            // active on the phone.
            Assert.Equal(LayoutState.None, info.CurrentState);
            Assert.Equal(pregnancy.PregnancyId, Settings.KickData.ActivePregnancies.Single().PregnancyId);
            _app.Act(() => _app.Shown<MessageDialogPageViewModel>().CloseDialogCommand.Execute());
            _app.Act(() => Item(info, "CompletePregnancy").OpenActionCommand.Execute());
            _app.Act(() => _app.Shown<PromptDialogPageViewModel>().PositiveCommand.Execute());

            _app.Shown<SurveyLandingPageViewModel>();
            // A successful finish stamps the finish date on the server, empties the active
            // pregnancies and opens the survey.
            Assert.NotNull(Server().Single().FinishedDateUtc);
            Assert.Empty(Settings.KickData.ActivePregnancies);

            AddPregnancy(DateTime.Today.AddDays(-2), "Ben");
            // Another overdue pregnancy does not cause a second question: `ShouldFinishPregnancy`
            // now answers false.
            Assert.False(Task.Run(() => _app.Resolve<PregnancyService>().ShouldFinishPregnancy()).Result);
        }

        [Fact]
        public void FinishedPregnancyIsListedAsFinishedReactivatedAndDeletedWithItsSessions()
        {
            SignedInHome();
            var active = AddPregnancy(DateTime.Today.AddDays(30), "Ada");
            var finished = AddPregnancy(DateTime.Today.AddDays(20), "Ben");
            var session = NewSession(finished, DateTime.UtcNow.AddHours(-1));
            Task.Run(async () =>
            {
                await _app.Resolve<KickSessionService>().SaveKickSession(session, true);
                await _app.Resolve<PregnancyService>().FinishPregnancy(finished.PregnancyId);
            }).Wait();

            // The list holds three entries: the two pregnancies and one that is only for adding.
            // Leaving the add entry out and sorting by name gives Ada active and Ben finished.
            var info = OpenPregnancy(finished.PregnancyId, list =>
            {
                Assert.Equal(3, list.Pregnancies.Count);
                Assert.Equal(new[] { true, false }, list.Pregnancies.Where(p => !p.IsAdd).OrderBy(p => p.PregnancyName).Select(p => p.IsActive));
            });
            // A finished pregnancy offers no complete action, and reactivating it brings that
            // action back.
            Assert.DoesNotContain(info.MenuItems, i => i.Title == _app.Translate("CompletePregnancy"));
            _app.Act(() => Item(info, "ReactivatePregnancy").OpenActionCommand.Execute());
            _app.Act(() => _app.Shown<PromptDialogPageViewModel>().PositiveCommand.Execute());
            Assert.True(Looper.RunUntil(() => info.MenuItems.Any(i => i.Title == _app.Translate("CompletePregnancy")), AppFixture.Timeout));
            Assert.Null(Server().Single(p => p.Id == finished.PregnancyId).FinishedDateUtc);
            Assert.Contains(Settings.KickData.ActivePregnancies, p => p.PregnancyId == finished.PregnancyId);

            _app.Act(() => Item(info, "DeletePregnancy").OpenActionCommand.Execute());
            _app.Act(() => _app.Shown<PromptDialogPageViewModel>().PositiveCommand.Execute());
            var after = _app.Shown<PregnancyListPageViewModel>();
            // After deleting, the list keeps the remaining pregnancy and the add entry, and no
            // recent session of the deleted pregnancy stays on the phone.
            Assert.True(Looper.RunUntil(() => after.Pregnancies?.Count == 2 && !Settings.KickData.RecentKickSessions.Any(), AppFixture.Timeout));
            Assert.Equal(active.PregnancyId, Server().Single().Id);
            Assert.Empty(Sessions(finished.PregnancyId));
            Assert.Equal(active.PregnancyId, Settings.KickData.ActivePregnancies.Single().PregnancyId);
        }

        [Fact]
        public void KickHistoryAsksWhichPregnancyLoadsPagesNewestFirstAndForgetsADeletedSession()
        {
            SignedInHome();
            AddPregnancy(DateTime.Today.AddDays(30), "Ada");
            var twins = AddPregnancy(DateTime.Today.AddDays(60), "Cy", "Di");
            var start = DateTime.UtcNow.AddDays(-30);
            // 25 sessions one day apart, the newest 24 days after the start and the only one with
            // a note.
            for (var i = 0; i < 25; i++)
                Seed(NewSession(twins, start.AddDays(i), i == 24 ? "after lunch" : null));

            _app.Menu("KickSessionHistory");
            var select = _app.Shown<SelectPregnancyPageViewModel>();
            Assert.Equal(2, select.Pregnancies.Count);
            _app.Act(() => select.Pregnancies.Single(p => p.Pregnancy.PregnancyId == twins.PregnancyId).SelectPregnancyCommand.Execute());

            var list = _app.Shown<KickSessionListPageViewModel>();
            // The first page holds 20 sessions, newest first, numbered 25 down to 6 (`Range(6,
            // 20)` reversed).
            Assert.True(Looper.RunUntil(() => list.KickSessions.Count == 20, AppFixture.Timeout));
            Assert.Equal(Enumerable.Range(6, 20).Reverse(), list.KickSessions.Select(s => s.Index));
            Assert.Equal(start.AddDays(24), list.KickSessions[0].KickSession.SessionTime);
            _app.Act(() => list.LoadSessionsCommand.Execute());
            // Loading more appends the remaining five, so the numbers run 25 down to 1.
            Assert.Equal(Enumerable.Range(1, 25).Reverse(), list.KickSessions.Select(s => s.Index));

            var newest = list.KickSessions[0].KickSession.Id;
            _app.Act(() => list.KickSessions[0].OpenKickSessionCommand.Execute());
            var breakdown = _app.Shown<KickSessionBreakdownPageViewModel>();
            Assert.Equal(string.Format(_app.Translate("SessionNumber"), 25), breakdown.SessionNumber);
            Assert.Equal(2, breakdown.Babies.Count);
            // Each seeded session records ten kicks per baby, here for the second twin.
            Assert.Equal(10, ((BabyKicksBreakdownViewModel)breakdown.Babies[1]).Kicks.Count);
            Assert.Equal("after lunch", breakdown.Notes);
            _app.Act(() => breakdown.DeleteSessionCommand.Execute());
            _app.Act(() => _app.Shown<PromptDialogPageViewModel>().PositiveCommand.Execute());

            // Deleting from the breakdown returns to the same list view model. It reloads a first
            // page of 20 that no longer holds the deleted session, so the newest number is now 24.
            Assert.Same(list, _app.Shown<KickSessionListPageViewModel>());
            Assert.True(Looper.RunUntil(() => list.KickSessions.Count == 20, AppFixture.Timeout));
            Assert.DoesNotContain(list.KickSessions, s => s.KickSession.Id == newest);
            Assert.Equal(24, list.KickSessions[0].Index);
            Assert.Equal(24, Sessions(twins.PregnancyId).Count);
        }

        [Fact]
        public void HistoryChartsEachBabyExportsOneCsvPerBabyAndCountsAgain()
        {
            SignedInHome();
            var twins = AddPregnancy(DateTime.Today.AddDays(60), "Cy", "Di");
            // Three sessions on the last three days. Each note holds a comma, so the CSV export
            // has to quote it.
            for (var i = 0; i < 3; i++)
                Seed(NewSession(twins, DateTime.UtcNow.AddDays(i - 3), $"note {i}, resting"));
            var info = OpenPregnancy(twins.PregnancyId);
            _app.Act(() => Item(info, "KickSessionHistory").OpenActionCommand.Execute());

            var history = _app.Shown<PregnancyKickSessionHistoryPageViewModel>();
            Assert.True(Looper.RunUntil(() => history.Babies != null, AppFixture.Timeout));
            Assert.True(history.IsMultiple);
            var babies = history.Babies.Cast<PregnancyBabyHistoryViewModel>().ToList();
            Assert.Equal(new[] { "Cy", "Di" }, babies.Select(b => b.TagTitle));
            Assert.All(babies, b => Assert.Equal(3, b.BabyKicks.Count));
            // The second twin has index 1, so each of its seeded sessions lasts 5 + 1 = 6 minutes,
            // and the average is "6:00".
            Assert.Equal("6:00", babies[1].AverageTime);

            // Picks the share line from the output. `Substring(14)` drops the 14-character prefix
            // "[Share] files ", and the rest splits on ", " into file paths.
            var files = _app.Output(() => history.SendEmailCommand.Execute()).Split('\n').Single(l => l.StartsWith("[Share] files ")).Substring(14).Trim().Split(", ");
            Assert.Equal(new[] { "Cy_KickSessions.csv", "Di_KickSessions.csv" }, files.Select(Path.GetFileName));
            var rows = File.ReadAllLines(files[1]);
            // Three sessions give four lines: one row per session plus one more.
            Assert.Equal(4, rows.Length);
            // The last row ends with the 6:00 duration, the strength of 3 and the note in quotes
            // because it holds a comma.
            Assert.EndsWith(",6:00,3,\"note 2, resting\"", rows[3]);

            _app.Act(() => history.CountKicksCommand.Execute());
            var count = _app.Shown<CountPageViewModel>();
            // Counting again from the history opens the count page for the same twins.
            Assert.Equal(new[] { "Cy", "Di" }, count.Babies.Select(b => b.TagTitle));
        }

        /// <summary>
        /// Signs up a new account and opens the home page with no pregnancy, session or prompt pending.
        /// </summary>
        private LandingPageViewModel SignedInHome()
        {
            // Cleared before signing up so nothing from an earlier test changes which pages or
            // prompts appear.
            Settings.KickData.ActivePregnancies = null;
            Settings.KickData.RecentKickSessions = null;
            Settings.KickData.CurrentKickSession = null;
            Settings.ApplicationStatus.HasAskedAboutReminders = true;
            Settings.ApplicationStatus.ShowedFinishPregnancyMessage = true;
            _app.SignUp();
            var home = _app.Home();
            // What is new in this version may still open once the home page has settled.
            Looper.RunUntilIdle(TimeSpan.FromSeconds(5));
            // Anything other than the landing page at this point is taken to be that dialog and
            // closed through its view model.
            if (!(FormsAppCompatActivity.CurrentPage is LandingPage))
                _app.Act(() => _app.Shown<MovementStrengthDialogPageViewModel>().CloseCommand.Execute());
            return home;
        }

        private PregnancyStatsDto AddPregnancy(DateTime dueDate, params string[] names)
        {
            // Each baby's index is its position among the names, so `AddPregnancy(due, "Cy",
            // "Di")` gives Cy index 0 and Di index 1.
            var babies = names.Select((name, i) => new BabyDto { Name = name, BabyIndex = i }).ToList();
            var result = Task.Run(() => _app.Resolve<PregnancyService>().SavePregnancy(Settings.Authentication.CurrentUserId, Guid.NewGuid(), dueDate, names.Length, babies)).Result;
            // The service's message becomes the failure text if saving is refused.
            Assert.True(result.WasSuccessful, result.Message);
            return result.Data;
        }

        /// <summary>
        /// A session of ten kicks per baby, the baby at index i taking 5 + i minutes.
        /// </summary>
        private static KickSessionDto NewSession(PregnancyStatsDto pregnancy, DateTime time, string notes = null) => new KickSessionDto
        {
            Id = Guid.NewGuid(),
            PregnancyId = pregnancy.PregnancyId,
            UserId = Settings.Authentication.CurrentUserId,
            SessionTime = time,
            Notes = notes,
            BabyKicks = pregnancy.BabyStats.Select(b => new BabyKicksDto
            {
                BabyIndex = b.Index,
                BabyId = b.BabyId,
                BabyName = b.BabyName,
                Strength = 3,
                StartTime = time,
                EndTime = time.AddMinutes(5 + b.Index),
                KickTimesJson = JsonConvert.SerializeObject(Enumerable.Range(1, 10).Select(k => time.AddSeconds(k * 30 * (5 + b.Index)))),
            }).ToList()
        };

        private void Seed(KickSessionDto session)
        {
            // Taken on the store itself, as by `Server` and `Sessions`, so seeding does not
            // interleave with other code locking the same store.
            lock (_app.Store)
                _app.Store.SaveKickSession(User(), session);
        }

        /// <summary>
        /// Only the id is set; the store calls below use it to pick the current account's data.
        /// </summary>
        private static User User() => new User { Id = Settings.Authentication.CurrentUserId };

        private PregnancyDto[] Server()
        {
            lock (_app.Store)
                return _app.Store.Pregnancies(User()).ToArray();
        }

        private IList<KickSessionDto> Sessions(Guid pregnancyId)
        {
            lock (_app.Store)
                return _app.Store.KickSessions(User(), pregnancyId, 0, 100).KickSessions;
        }

        /// <summary>
        /// Opens the pregnancy from the list of pregnancies the side menu shows.
        /// </summary>
        private PregnancyInfoPageViewModel OpenPregnancy(Guid pregnancyId, Action<PregnancyListPageViewModel> check = null)
        {
            _app.Menu("MyPregnancies");
            var list = _app.Shown<PregnancyListPageViewModel>();
            Assert.True(Looper.RunUntil(() => list.Pregnancies != null, AppFixture.Timeout));
            check?.Invoke(list);
            // The add entry has no `Pregnancy`, which is why the null-conditional is needed to
            // skip it.
            _app.Act(() => list.Pregnancies.Single(p => p.Pregnancy?.Id == pregnancyId).OpenPregnancyCommand.Execute());
            var info = _app.Shown<PregnancyInfoPageViewModel>();
            Assert.True(Looper.RunUntil(() => info.MenuItems != null, AppFixture.Timeout));
            return info;
        }

        /// <summary>
        /// Menu entries are matched by their translated titles, so the current language decides the
        /// text looked for.
        /// </summary>
        private Mobile.Models.MenuItem Item(PregnancyInfoPageViewModel info, string titleKey) => info.MenuItems.Single(i => i.Title == _app.Translate(titleKey));

        /// <summary>
        /// When the notification handed to the alarm manager under that id is due (UTC).
        /// </summary>
        private static DateTime AlarmTime(int notificationId)
        {
            // Exactly one pending alarm must carry that notification id. Intents without the extra
            // read as -1 and never match.
            var intent = AlarmManager.Pending.Select(p => p.Intent).Single(i => i.GetIntExtra("notification_id", -1) == notificationId);
            // The `time` extra holds Unix milliseconds. A missing extra reads as 0, the Unix
            // epoch.
            return DateTimeOffset.FromUnixTimeMilliseconds(intent.GetLongExtra("time", 0)).UtcDateTime;
        }
    }
}
