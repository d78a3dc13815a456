/*
 * Walks kick counting end to end through the app's view models and checks where each finished
 * session ends up. A session starts from the home page, goes through choosing a pregnancy or the
 * number of babies, then counting and rating strength on the finalize page, and ends on the
 * results page. Signed-in sessions are checked in the server store and signed-out ones in
 * `Settings.KickData`. xUnit builds a new instance for every test, so the constructor clears the
 * kick data each time, since Settings is shared across the collection. `Kick` adds kicks one tap
 * at a time, and `KickCount` reads how many kick times a session stored as JSON.
 */
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Api;
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Services;
using DRALETO.Mobile.ViewModels;
using DRALETO.Mobile.ViewModels.Count;
using DRALETO.Mobile.Views;
using Android.OS;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using Plugin.CurrentActivity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace DRALETO.Tests
{
    [Collection(AppCollection.Name)]
    public class CountTests
    {
        private readonly AppFixture _app;
        private readonly TranslationService _translation;

        public CountTests(AppFixture app)
        {
            _app = app;
            _translation = app.Resolve<TranslationService>();
            // Clearing these before every test keeps an active pregnancy, a past session or an
            // unfinished count from changing which page the kicks button opens.
            Settings.KickData.ActivePregnancies = null;
            Settings.KickData.RecentKickSessions = null;
            Settings.KickData.CurrentKickSession = null;
            // Marked as asked so the reminder question does not come up during a count.
            Settings.ApplicationStatus.HasAskedAboutReminders = true;
        }

        /// <summary>
        /// int.MinValue as the user id is how these tests mean signed out; the token is left as it
        /// is.
        /// </summary>
        private static void SignOut() => Settings.Authentication.CurrentUserId = int.MinValue;

        private void Kick(CountBabyViewModel baby, int kicks)
        {
            // Each kick runs in its own `Act`, like a separate tap, so the app reacts to each one.
            // For one baby the tenth kick is what opens the finalize page.
            for (var kick = 0; kick < kicks; kick++)
                _app.Act(() => baby.Count++);
        }

        /// <summary>
        /// `KickTimesJson` holds a JSON list of kick times, so its length is the number of kicks
        /// recorded. For example, three kicks and one undo leave a list of two.
        /// </summary>
        private static int KickCount(BabyKicksDto kicks) => JsonConvert.DeserializeObject<List<DateTime>>(kicks.KickTimesJson).Count;

        /// <summary>
        /// Counts ten kicks for one baby from the home page, with no pregnancy, and rates them.
        /// </summary>
        private FinalizeKickSessionPageViewModel CountTen()
        {
            // Without a pregnancy the kicks button opens the number-of-babies page, which starts
            // with a single baby. Ten kicks then bring up the finalize page, where the strength is
            // set to 4.
            var home = _app.Home();
            _app.Act(() => home.NavigateToKicksCommand.Execute());
            _app.Act(() => _app.Shown<NumberOfBabiesPageViewModel>().StartCountingCommand.Execute());
            Kick((CountBabyViewModel)_app.Shown<CountPageViewModel>().Babies.Single(), 10);
            var finalize = _app.Shown<FinalizeKickSessionPageViewModel>();
            _app.Act(() => finalize.KickStrengths.Single().Strength.Value = 4);
            return finalize;
        }

        [Fact]
        public void SignedInCountWithAnUndoIsSavedOnTheServerShownAgainstTheLastSessionsAndShared()
        {
            _app.SignUp();
            var pregnancy = _app.AddPregnancy("Ada");

            var home = _app.Home();
            _app.Act(() => home.NavigateToKicksCommand.Execute());
            // With exactly one pregnancy the count page opens directly, with no choice page, and
            // the baby is tagged with the pregnancy's name.
            var baby = (CountBabyViewModel)_app.Shown<CountPageViewModel>().Babies.Single();
            Assert.Equal("Ada", baby.TagTitle);
            Kick(baby, 3);
            _app.Act(() => baby.UndoCommand.Execute());
            // Three kicks less one undo leave two kick times in the unfinished session kept in
            // Settings.
            Assert.Equal(2, KickCount(Settings.KickData.CurrentKickSession.BabyKicks.Single()));
            // Eight more bring the total to 2 + 8 = 10, which opens the finalize page.
            Kick(baby, 8);

            var finalize = _app.Shown<FinalizeKickSessionPageViewModel>();
            _app.Act(() => finalize.KickStrengths.Single().Strength.Value = 3);
            _app.Act(() => finalize.Notes = "Busy after dinner");
            _app.Act(() => finalize.FinalizeKickSessionCommand.Execute());

            var results = _app.Shown<CountResultsPageViewModel>();
            // Reads the pregnancy's sessions back through the app's own API client, page 0,
            // running the call on the thread pool and blocking for its result.
            var onServer = Task.Run(() => _app.Resolve<KickSessionApiCalls>().GetKickSessions(pregnancy.PregnancyId, 0)).Result.Data.KickSessions.Single();
            Assert.Equal("Busy after dinner", onServer.Notes);
            Assert.Equal(3, onServer.BabyKicks.Single().Strength);
            Assert.Equal(10, KickCount(onServer.BabyKicks.Single()));
            // The finished session is also kept among the phone's recent sessions, under the
            // server's id, and the unfinished one is cleared.
            Assert.Contains(Settings.KickData.RecentKickSessions, s => s.Id == onServer.Id);
            Assert.Null(Settings.KickData.CurrentKickSession);

            var adaResults = (ResultsBabyViewModel)results.SelectedBaby;
            Assert.Equal("3", adaResults.MovementStrength);
            // With a single session the average time equals the total time.
            Assert.Equal(adaResults.TotalTime, adaResults.AverageTime);
            Assert.Equal(onServer.BabyKicks.Single().Id, adaResults.BabyKicksList.Single().Id);

            var text = _app.Store.Content(Settings.Language);
            // The share line is the results share title, a separator, and the second share
            // template filled with the total time.
            Assert.Contains($"{text.ResultsShareTitle} | {string.Format(text.ResultsShare[1], adaResults.TotalTime)}", _app.Output(() => results.ShareCommand.Execute()));

            _app.Act(() => results.FinishSessionCommand.Execute());
            _app.WaitFor<LandingPage>();
        }

        [Fact]
        public void SeveralPregnanciesAskWhichOneAndTwinsAreCountedInTurn()
        {
            _app.SignUp();
            _app.AddPregnancy("Ada");
            _app.AddPregnancy("Rosa", "Luis");

            var home = _app.Home();
            _app.Act(() => home.NavigateToKicksCommand.Execute());
            var choice = _app.Shown<SelectPregnancyPageViewModel>();
            // Two pregnancies, one of them twins, give three entries on the choice page.
            Assert.Equal(3, choice.Pregnancies.Count);
            _app.Act(() => choice.Pregnancies.Single(p => p.IsTwins).SelectPregnancyCommand.Execute());

            var count = _app.Shown<CountPageViewModel>();
            var twins = count.Babies.Cast<CountBabyViewModel>().ToList();
            Assert.Equal(new[] { "Rosa", "Luis" }, twins.Select(b => b.TagTitle));
            Assert.True(count.IsMultiples);
            // Selecting a baby's tag makes it the one being counted, so `BabyIndex` follows the
            // tag chosen.
            _app.Act(() => twins[1].SelectTagCommand.Execute());
            Assert.Equal(1, count.BabyIndex);
            _app.Act(() => twins[0].SelectTagCommand.Execute());
            Kick(twins[0], 10);
            // Ten kicks for the first twin move counting on to the second twin by themselves.
            Assert.Equal(1, count.BabyIndex);
            Kick(twins[1], 10);

            var finalize = _app.Shown<FinalizeKickSessionPageViewModel>();
            // With more than one baby each strength entry shows the baby's name.
            Assert.All(finalize.KickStrengths, k => Assert.True(k.ShowName));
            _app.Act(() => finalize.KickStrengths[0].Strength.Value = 2);
            _app.Act(() => finalize.KickStrengths[1].Strength.Value = 5);
            _app.Act(() => finalize.FinalizeKickSessionCommand.Execute());

            Assert.True(_app.Shown<CountResultsPageViewModel>().IsMultiples);
            // Sorting by `BabyIndex` pairs the strengths with the twins in order: 2 for Rosa and 5
            // for Luis.
            var saved = Settings.KickData.RecentKickSessions.Single().BabyKicks.OrderBy(k => k.BabyIndex);
            Assert.Equal(new[] { 2, 5 }, saved.Select(k => k.Strength));
            Assert.All(saved, k => Assert.Equal(10, KickCount(k)));
        }

        [Fact]
        public void WithoutAPregnancyTheNumberOfBabiesIsAskedAThirdIsRefusedAndTwinsAfterOneBabyGetTheirResults()
        {
            SignOut();
            // A first single-baby session is finished so that the twins count that follows comes
            // after one baby.
            _app.Act(() => CountTen().FinalizeKickSessionCommand.Execute());
            var home = _app.Home();
            _app.Act(() => home.NavigateToKicksCommand.Execute());
            var number = _app.Shown<NumberOfBabiesPageViewModel>();
            _app.Act(() => number.IncreaseCommand.Execute());
            _app.Act(() => number.IncreaseCommand.Execute());

            // From one baby the first increase gives 2. The second would give 3, so it is refused:
            // the number stays 2, the three-plus message is shown and the matching analytics event
            // is tracked.
            Assert.Equal(2, number.NumberOfBabies);
            Assert.Equal(_translation.Translate("ThreePlusMessage"), _app.Shown<MessageDialogPageViewModel>().Message);
            Assert.Equal(new DRALETO.Mobile.Telemetry.EventModels.ThreePlusBabyCountAttemptEvent().Title, Analytics.TrackedEvents.Last().Name);
            _app.Act(() => _app.Shown<MessageDialogPageViewModel>().CloseDialogCommand.Execute());

            _app.Act(() => number.StartCountingCommand.Execute());
            Assert.Equal(2, _app.Shown<CountPageViewModel>().Babies.Count);
            foreach (CountBabyViewModel baby in _app.Shown<CountPageViewModel>().Babies)
                _app.Act(() => baby.Count = 10);
            var finalize = _app.Shown<FinalizeKickSessionPageViewModel>();
            _app.Act(() => finalize.KickStrengths.ToList().ForEach(k => k.Strength.Value = 3));
            _app.Act(() => finalize.FinalizeKickSessionCommand.Execute());
            Assert.True(_app.Shown<CountResultsPageViewModel>().IsMultiples);
        }

        [Fact]
        public void AnUnfinishedCountIsContinuedOrStartedAnew()
        {
            SignOut();
            var home = _app.Home();
            _app.Act(() => home.NavigateToKicksCommand.Execute());
            _app.Act(() => _app.Shown<NumberOfBabiesPageViewModel>().StartCountingCommand.Execute());
            Kick((CountBabyViewModel)_app.Shown<CountPageViewModel>().Babies.Single(), 3);

            home = _app.Home();
            _app.Act(() => home.NavigateToKicksCommand.Execute());
            // An unfinished count makes the kicks button ask whether to continue it. Continuing
            // reopens the count with its three kicks.
            _app.Act(() => _app.Shown<PreviousKickSessionDialogViewModel>().ContinueCommand.Execute());
            Assert.Equal(3, ((CountBabyViewModel)_app.Shown<CountPageViewModel>().Babies.Single()).Count);

            home = _app.Home();
            _app.Act(() => home.NavigateToKicksCommand.Execute());
            // Starting anew drops the unfinished session before the number of babies is asked
            // again, so the new count starts at 0.
            _app.Act(() => _app.Shown<PreviousKickSessionDialogViewModel>().NewCommand.Execute());
            Assert.Null(Settings.KickData.CurrentKickSession);
            _app.Act(() => _app.Shown<NumberOfBabiesPageViewModel>().StartCountingCommand.Execute());
            Assert.Equal(0, ((CountBabyViewModel)_app.Shown<CountPageViewModel>().Babies.Single()).Count);
        }

        [Fact]
        public void SignedInCountWithoutAPregnancyShowsItsResultsWhenTheBackKeyLeavesAddingOne()
        {
            _app.SignUp();
            var finalize = CountTen();
            _app.Act(() => finalize.FinalizeKickSessionCommand.Execute());
            // Signed in without a pregnancy, finalizing leads to adding a pregnancy.
            _app.Shown<EditPregnancyPageViewModel>();

            // Leaving that page with the back key still shows the results, and the session is
            // saved with no pregnancy id.
            _app.Act(() => CrossCurrentActivity.Current.Activity.PerformBackPressed());
            _app.Shown<CountResultsPageViewModel>();
            Assert.Null(Settings.KickData.RecentKickSessions.Single().PregnancyId);
        }

        [Fact]
        public void FinalizingExplainsTheStrengthRefusesNoneAndUndoesTheLastKick()
        {
            SignOut();
            var finalize = CountTen();
            _app.Act(() => finalize.ShowKickStrengthMessageCommand.Execute());
            _app.Act(() => _app.Shown<MovementStrengthDialogPageViewModel>().CloseCommand.Execute());

            // A strength of 0 is refused: the field turns invalid and no session is saved.
            _app.Act(() => finalize.KickStrengths.Single().Strength.Value = 0);
            _app.Act(() => finalize.FinalizeKickSessionCommand.Execute());
            Assert.False(finalize.KickStrengths.Single().Strength.IsValid);
            Assert.Empty(Settings.KickData.RecentKickSessions);

            // Undoing from the finalize page goes back to counting with the last kick removed,
            // from 10 to 9, both on screen and in the stored session. One more kick returns to the
            // finalize page.
            _app.Act(() => finalize.UndoLastKickCommand.Execute());
            var baby = (CountBabyViewModel)_app.Shown<CountPageViewModel>().Babies.Single();
            Assert.Equal(9, baby.Count);
            Assert.Equal(9, KickCount(Settings.KickData.CurrentKickSession.BabyKicks.Single()));
            Kick(baby, 1);
            _app.Shown<FinalizeKickSessionPageViewModel>();
        }

        [Fact]
        public void SignedOutCountIsKeptOnThePhoneAndDecliningToSignInIsCounted()
        {
            SignOut();
            // Read before the count, so the test can check that declining to sign in adds exactly
            // one.
            var declined = Settings.Authentication.DeclinedLoginCount;
            var finalize = CountTen();
            _app.Act(() => finalize.FinalizeKickSessionCommand.Execute());

            var results = _app.Shown<CountResultsPageViewModel>();
            // Signed out, the session is kept only on the phone, with the strength of 4 from
            // `CountTen` and ten kicks.
            var kicks = Settings.KickData.RecentKickSessions.Single().BabyKicks.Single();
            Assert.Equal(4, kicks.Strength);
            Assert.Equal(10, KickCount(kicks));
            Assert.Null(Settings.KickData.CurrentKickSession);

            _app.Act(() => results.FinishSessionCommand.Execute());
            // Finishing while signed out asks to sign in. Declining raises `DeclinedLoginCount` by
            // one and returns home.
            _app.Act(() => _app.Shown<PromptDialogPageViewModel>().NegativeCommand.Execute());
            _app.WaitFor<LandingPage>();
            Assert.Equal(declined + 1, Settings.Authentication.DeclinedLoginCount);
        }
    }
}
