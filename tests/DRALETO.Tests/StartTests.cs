/*
 * Runs the app's start-up paths from reset Settings through the shared AppFixture. The first test
 * walks a fresh install through the language choice, EULA, how-to slides and what's-new dialog to
 * home, and then checks that a later start goes straight home. The second changes the language
 * while a start-up sync runs and checks that the stored tips follow the new language and nothing
 * is logged as a crash.
 */
using Android.OS;
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Database.Repositories;
using DRALETO.Mobile.Services;
using DRALETO.Mobile.ViewModels;
using DRALETO.Mobile.Views;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace DRALETO.Tests
{
    [Collection(AppCollection.Name)]
    public class StartTests
    {
        private readonly AppFixture _app;

        public StartTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void FirstRunChoosesTheLanguageAcceptsTheTermsShowsTheSlidesAndLaterStartsGoHome()
        {
            Settings.ApplicationStatus.EulaAccepted = false;
            Settings.ApplicationStatus.HowToShown = false;
            // Clearing the build history makes this launch count as the first of its version,
            // which brings up the what's-new dialog later.
            Settings.AppVersion.BuildHistory = null;
            Settings.Authentication.CurrentUserId = int.MinValue;
            Settings.Language = "en";
            // Waits for the stored daily messages to be cleared before the app starts.
            Task.Run(() => _app.Resolve<DailyMessageRepository>().ClearData()).Wait();
            _app.Start();
            _app.WaitFor<LanguageSelectionPage>();
            var languages = _app.Shown<LanguageSelectionPageViewModel>();
            _app.Act(() => languages.SelectedLanguage = languages.Languages.Single(l => l.LanguageCode == "es"));
            // The button text switches to Spanish as soon as the language is picked, before
            // continuing.
            Assert.Equal("Siguiente", languages.NextButtonText);
            _app.Act(() => languages.ContinueCommand.Execute());

            _app.WaitFor<EulaPage>();
            _app.Act(() => _app.Shown<EulaPageViewModel>().AcceptCommand.Execute());

            _app.WaitFor<HowToPage>();
            var howTo = _app.Shown<HowToPageViewModel>();
            Assert.True(howTo.IsInitialLoad);
            // Pages through the slides until the last one, whose button finishes the tour.
            while (!howTo.IsLastPage)
                _app.Act(() => howTo.NextCommand.Execute());
            Assert.Equal("¡Vamos!", howTo.ButtonText);
            _app.Act(() => howTo.NextCommand.Execute());

            // The first launch of a version also shows what is new, once.
            _app.Act(() => _app.Shown<MovementStrengthDialogPageViewModel>().CloseCommand.Execute());
            _app.WaitFor<LandingPage>();
            Assert.Equal("es", Settings.Language);
            Assert.True(Settings.ApplicationStatus.EulaAccepted);
            var home = _app.Shown<LandingPageViewModel>();
            // The daily tip on home is fetched in the chosen language, Spanish.
            Assert.True(Looper.RunUntil(() => home.DailyMessage?.Language == "es", AppFixture.Timeout));

            // With the flags now set, a new start skips the first-run pages and goes home.
            _app.Start();
            _app.WaitFor<LandingPage>();
        }

        [Fact]
        public void ALanguageChosenWhileTheStartUpSyncRunsKeepsItsTipsAndNothingIsReported()
        {
            Settings.Language = "en";
            Task.Run(() => _app.Resolve<DailyMessageRepository>().ClearData()).Wait();
            var sync = _app.Resolve<DataSyncService>();
            var culture = _app.Resolve<CultureInfoService>();
            var output = _app.Output(() =>
            {
                // The sync is started without awaiting it, so the language changes while it is
                // still running.
                var startUp = sync.SyncData();
                culture.SetLanguage(culture.GetLanguageByLanguageName("es"));
                // Each run sets its end after its start, so both have ended once the last end
                // follows the last start.
                Assert.True(Looper.RunUntil(() => startUp.IsCompleted && DevOptionsService.Sync_SyncEndTimeUtc >= DevOptionsService.Sync_SyncStartTimeUtc, AppFixture.Timeout));
            });

            var messages = Task.Run(() => _app.Resolve<DailyMessageRepository>().GetAllDailyMessages()).Result;
            Assert.NotEmpty(messages);
            // Every stored tip must be Spanish, and no [Crashes] line may appear in the captured
            // output.
            Assert.All(messages, m => Assert.Equal("es", m.Language));
            Assert.DoesNotContain("[Crashes]", output);
        }
    }
}
