/*
 * These xUnit tests drive the mobile app's survey flow through a shared AppFixture, acting on view
 * models with _app.Act and reading the page on top with _app.Shown. Each test first signs up, then
 * saves a pregnancy and any earlier kick sessions through the services. It then counts one session
 * from the home page and steps through the survey pages, checking the advice text and the response
 * that _app.Store holds. SignUpWithPregnancy has to run before FinishCountedSession, because the
 * count page is expected to list exactly one baby. The last test skips navigation: it initializes
 * the finished-page view model directly to check which severity text it picks.
 */
using DRALETO.DTO;
using DRALETO.DTO.Constants;
using DRALETO.DTO.DatabaseDtos;
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Api;
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Services;
using DRALETO.Mobile.ViewModels;
using DRALETO.Mobile.ViewModels.Count;
using DRALETO.Mobile.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace DRALETO.Tests
{
    /// <summary>
    /// Tests in one xUnit collection share the same AppFixture instance and do not run in parallel
    /// with each other.
    /// </summary>
    [Collection(AppCollection.Name)]
    public class SurveyTests
    {
        private readonly AppFixture _app;

        public SurveyTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void PostSessionSurveyAsksEachQuestionGivesAdviceAndReachesTheServer()
        {
            // With 60 days to go and two sessions already saved, finishing one more session is
            // expected to open the landing page of the first survey template.
            var pregnancyId = SignUpWithPregnancy(daysToDue: 60, sessions: 2);
            FinishCountedSession();

            var template = _app.Store.Content(Settings.Language).Surveys[0];
            var landing = _app.Shown<SurveyLandingPageViewModel>();
            Assert.Equal(template.Title, landing.Title);
            _app.Act(() => landing.NextCommand.Execute());

            var first = _app.Shown<SurveyQuestionPageViewModel>();
            // Next stays disabled until an option is chosen.
            Assert.False(first.NextCommand.CanExecute());
            _app.Act(() => first.Options[0].IsSelected = true);
            _app.Act(() => first.NextCommand.Execute());
            // Popping the top modal page returns to the first question, so the same view model can
            // be edited and submitted again.
            _app.Act(() => ((Xamarin.Forms.NavigationPage)Xamarin.Forms.Application.Current.NavigationProxy.ModalStack.Last()).PopAsync());
            var other = first.Options.Single(o => o.AllowUserText);
            _app.Act(() => other.IsSelected = true);
            // Choosing the free-text option clears the earlier choice, and Next stays disabled
            // until text is typed.
            Assert.False(first.Options[0].IsSelected);
            Assert.False(first.NextCommand.CanExecute());
            _app.Act(() => other.UserEnteredText = "Rolls more at night");
            _app.Act(() => first.NextCommand.Execute());

            var second = _app.Shown<SurveyQuestionPageViewModel>();
            Assert.NotSame(first, second);
            _app.Act(() => second.Options.Last().IsSelected = true);
            // Submitting the last answer with no network shows the translated error dialog. After
            // the dialog is closed and the page popped, the same Next succeeds online.
            _app.Offline(() =>
            {
                _app.Act(() => second.NextCommand.Execute());
                Assert.Equal(_app.Translate("ErrorMessage"), _app.Shown<MessageDialogPageViewModel>().Message);
            });
            _app.Act(() => _app.Shown<MessageDialogPageViewModel>().CloseDialogCommand.Execute());
            _app.Act(() => ((Xamarin.Forms.NavigationPage)Xamarin.Forms.Application.Current.NavigationProxy.ModalStack.Last()).PopAsync());
            _app.Act(() => second.NextCommand.Execute());

            var finished = _app.Shown<SurveyFinishedPageViewModel>();
            // For these two answers, the advice is expected to be the template's level-2 severity
            // text.
            Assert.Equal(template.SurveyTemplateSeverities.Single(x => x.Level == 2).Text, finished.Message);
            // Opening a resource that has no link is expected to produce no output.
            Assert.Empty(_app.Output(() => finished.ResourceViewModels.First(r => r.Link == null).OpenResourceCommand.Execute()));
            _app.Act(() => finished.FinishCommand.Execute());

            _app.WaitFor<LandingPage>();
            var response = _app.Store.SurveyResponses.Single(r => r.PregnancyId == pregnancyId);
            // There is one answer per question, in order: the first carries the typed text and the
            // second has none.
            Assert.Equal(new[] { "Rolls more at night", null }, response.SurveyResponseAnswers.Select(a => a.UserText));
        }

        [Fact]
        public void DueDateSurveyFollowsASessionInItsLastDaysAndSkippingItGoesHome()
        {
            // Ten days to due and no earlier sessions; the assertions below tie the survey that
            // opens to the DaysUntilDueDate trigger.
            var pregnancyId = SignUpWithPregnancy(daysToDue: 10, sessions: 0);
            FinishCountedSession();

            var landing = _app.Shown<SurveyLandingPageViewModel>();
            Assert.True(landing.Skippable);
            _app.Act(() => landing.CancelCommand.Execute());

            _app.WaitFor<LandingPage>();
            var response = _app.Store.SurveyResponses.Single(r => r.PregnancyId == pregnancyId);
            // Skipping still stores a response for the pregnancy, but with no answers.
            Assert.Null(response.SurveyResponseAnswers);
            var dueDateTrigger = _app.Store.Content(Settings.Language).Surveys[0].SurveyTemplateTriggers.Single(t => t.SurveyTriggerTypeId == SurveyTriggerTypes.DaysUntilDueDate);
            Assert.Equal(dueDateTrigger.Id, response.SurveyTemplateTriggerId);
        }

        [Fact]
        public void AdviceIsForTheGravestAnswerOrElseTheNearestLevelAboveIt()
        {
            _app.SignUp();
            // Option severities are 3 and 7 against severity levels 1, 4 and 6. Severity 3 maps to
            // the next level up, 4. Severity 7 is above every level, so it gets the highest, 6. No
            // answers at all gives level 1.
            var options = new[] { 3, 7 }.Select(severity => new SurveyTemplateQuestionOptionDto { Id = Guid.NewGuid(), Severity = severity }).ToList();
            var survey = new RequestedSurveyResponseDto { SurveyTemplate = new SurveyTemplateDto
            {
                SurveyTemplateQuestions = new List<SurveyTemplateQuestionDto> { new SurveyTemplateQuestionDto { Order = 1, SurveyTemplateQuestionOptions = options } },
                SurveyTemplateSeverities = new[] { 1, 4, 6 }.Select(level => new SurveyTemplateSeverityDto { Level = level, Text = level.ToString() }).ToList()
            } };

            foreach (var (option, advice) in new[] { (options[0], "4"), (options[1], "6"), (null, "1") })
            {
                // Each case resolves a fresh view model, so no message is carried over from the
                // previous case.
                var finished = _app.Resolve<SurveyFinishedPageViewModel>();
                var answers = option == null ? new List<SurveyResponseAnswerDto>() : new List<SurveyResponseAnswerDto> { new SurveyResponseAnswerDto { SurveyTemplateQuestionOptionId = option.Id } };
                Task.Run(() => finished.InitializeAsync(new SurveyFinishedPageViewModel.Parameters { Survey = survey, SurveyResponseAnswers = answers }.GetNavigationParameters())).Wait();
                Assert.Equal(advice, finished.Message);
            }
        }

        /// <summary>
        /// Signs up and adds a pregnancy due in so many days, with so many kick sessions already
        /// counted for it on the server.
        /// </summary>
        private Guid SignUpWithPregnancy(int daysToDue, int sessions)
        {
            // Clearing the cached pregnancies and recent sessions keeps data saved by earlier
            // tests in the shared fixture from being used here.
            Settings.KickData.ActivePregnancies = null;
            Settings.KickData.RecentKickSessions = null;
            _app.SignUp();
            // Marks the reminders prompt as already shown, so it is not expected to appear in the
            // home flow.
            _app.Resolve<NotificationService>().ShowedAskAboutReminders();
            var id = Guid.NewGuid();
            var user = Settings.Authentication.CurrentUserId;
            var pregnancies = _app.Resolve<PregnancyService>();
            // Exactly one baby is saved, because FinishCountedSession reads the count page's
            // babies with Single.
            Assert.True(Task.Run(() => pregnancies.SavePregnancy(user, id, DateTime.Today.AddDays(daysToDue), 1, new List<BabyDto> { new BabyDto { Id = Guid.NewGuid(), Name = "Ada" } })).Result.WasSuccessful);
            var kickSessions = _app.Resolve<KickSessionApiCalls>();
            // Each earlier session is saved to the server for this pregnancy at the current UTC
            // time.
            for (var i = 0; i < sessions; i++)
                Assert.True(Task.Run(() => kickSessions.SaveKickSession(new KickSessionDto { PregnancyId = id, SessionTime = DateTime.UtcNow })).Result.WasSuccessful);
            return id;
        }

        /// <summary>
        /// Counts ten kicks from the home page, rates them and finishes on the results page.
        /// </summary>
        private void FinishCountedSession()
        {
            var home = _app.Home();
            _app.Act(() => home.NavigateToKicksCommand.Execute());
            var baby = (CountBabyViewModel)_app.Shown<CountPageViewModel>().Babies.Single();
            // After the tenth kick, the finalize page is expected to be shown.
            for (var kick = 1; kick <= 10; kick++)
                _app.Act(() => baby.Count++);
            var finalize = _app.Shown<FinalizeKickSessionPageViewModel>();
            // Sets the strength rating for the only baby before finalizing.
            _app.Act(() => finalize.KickStrengths.Single().Strength.Value = 3);
            _app.Act(() => finalize.FinalizeKickSessionCommand.Execute());
            _app.Act(() => _app.Shown<CountResultsPageViewModel>().FinishSessionCommand.Execute());
        }
    }
}
