/*
 * Drives the content pages through their view models and checks them against what the fixture's
 * store serves for the same language. Each test sets the language and opens a side-menu entry. It
 * waits until the page has stopped loading, compares the shown titles with `_app.Store.Content`,
 * and then runs a command, looking for the launcher, dialer or share line in the captured output.
 * Settings is shared, so each test sets the language and sign-in state it depends on before
 * opening a page. The last test points the API address at a closed port to see the error states,
 * and restores it in a finally block before refreshing.
 */
using Android.OS;
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Components;
using DRALETO.Mobile.Config;
using DRALETO.Mobile.Services;
using DRALETO.Mobile.ViewModels;
using DRALETO.Mobile.Views;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xunit;

namespace DRALETO.Tests
{
    /// <summary>
    /// Videos, resources, baby-save stories, partners, questions and feedback, read from and sent to the web API.
    /// </summary>
    [Collection(AppCollection.Name)]
    public class ContentTests
    {
        /// <summary>
        /// One fixture is shared by every test class in the `AppCollection` collection, so xUnit
        /// runs those tests one after another against the same app and store.
        /// </summary>
        private readonly AppFixture _app;

        public ContentTests(AppFixture app)
        {
            _app = app;
        }

        /// <summary>
        /// Opens the home page in the language and from there the page of that side menu entry.
        /// </summary>
        private TViewModel Open<TViewModel>(string language, string menuEntry) where TViewModel : DraletoPageViewModel
        {
            // The language is set before the home page opens, so the pages reached from it show
            // that language. Callers compare against `_app.Store.Content` under the same code.
            Settings.Language = language;
            _app.Home();
            _app.Menu(menuEntry);
            return Loaded(_app.Shown<TViewModel>());
        }

        private static TViewModel Loaded<TViewModel>(TViewModel page) where TViewModel : DraletoPageViewModel
        {
            // `RunUntil` returns false on timeout, which fails the test here. Any state other than
            // Loading passes, including Error, Empty or None, so callers check which state they
            // expect.
            Assert.True(Looper.RunUntil(() => page.CurrentState != LayoutState.Loading, AppFixture.Timeout));
            return page;
        }

        /// <summary>
        /// Walks the logical tree depth-first with the root first, then keeps only the elements of
        /// type T. For a page holding a ListView, `All&lt;ListView&gt;(page)` yields that ListView
        /// wherever it is nested.
        /// </summary>
        private static IEnumerable<T> All<T>(Element root) =>
            ((IElementController)root).LogicalChildren.SelectMany(All<Element>).Prepend(root).OfType<T>();

        [Fact]
        public void VideosOfACategoryOpenTheirLink()
        {
            var categories = Open<VideoCategoryTypeListPageViewModel>("en", "Videos");
            var served = _app.Store.Content("en").Videos;
            // The order is compared too, so the categories must appear in the order they are
            // served.
            Assert.Equal(served.Select(c => c.Text), categories.VideoCategoryTypes.Select(c => c.VideoCategoryTypeTitle));

            _app.Act(() => categories.VideoCategoryTypes[0].OpenCategoryCommand.Execute());
            var videos = Loaded(_app.Shown<VideoListPageViewModel>());
            // `served[0]` and `VideoCategoryTypes[0]` are the same category because the orders
            // were shown equal above.
            Assert.Equal(served[0].Videos.Select(v => v.Name), videos.Videos.Select(v => v.VideoName));

            Assert.Contains($"[Launcher] open {served[0].Videos[0].Url}", _app.Output(() => videos.Videos[0].OpenUrlCommand.Execute()));
        }

        [Fact]
        public void ResourcesOpenTheirLinkOrCallTheirNumber()
        {
            var resources = Open<ResourceListPageViewModel>("es", "Resources");
            var served = _app.Store.Content("es").Resources;
            Assert.Equal(served.Select(r => r.Name), resources.ResourceViewModels.Select(r => r.ResourceName));

            // The view models follow the served order, so an index found in `served` addresses the
            // same resource in `ResourceViewModels`. The served Spanish content must hold a
            // resource with a link and one without. Otherwise `FindIndex` gives -1 and the
            // indexing throws.
            var withLink = served.FindIndex(r => r.Link != null);
            Assert.Contains($"[Launcher] open {served[withLink].Link}", _app.Output(() => resources.ResourceViewModels[withLink].OpenResourceCommand.Execute()));
            var callOnly = served.FindIndex(r => r.Link == null);
            Assert.Contains($"[PhoneDialer] dial {served[callOnly].PhoneNumber}", _app.Output(() => resources.ResourceViewModels[callOnly].OpenPhoneDialerCommand.Execute()));
            // `TemplatedItems` gives the rendered cells of the page's only ListView in row order,
            // so `rows[i]` is the cell of resource i.
            var rows = ((ITemplatedItemsView<Cell>)All<ListView>(_app.WaitFor<ResourceListPage>()).Single()).TemplatedItems;
            // The external-link icon should be visible only on the row that has a link: true for
            // `withLink`, false for `callOnly`.
            Assert.Equal(new[] { true, false }, new[] { withLink, callOnly }.Select(i => All<DRALETO.Mobile.Controls.IconView>(rows[i]).Single(v => v.Source == "open_external.png").IsVisible));
        }

        [Fact]
        public void BabySaveStoriesOpenWithTheirPhotoLargeAndAreShared()
        {
            var stories = Open<BabySaveStoryListPageViewModel>("en", "BabySaves");
            var served = _app.Store.Content("en").BabySaves;
            Assert.Equal(served.Select(s => s.BabyName), stories.BabySaves.Select(s => s.BabyName));

            // Opens the second story, so the served English list needs at least two entries.
            _app.Act(() => stories.BabySaves[1].OpenStoryCommand.Execute());
            var story = Loaded(_app.Shown<BabySaveStoryPageViewModel>());
            Assert.Equal(served[1].Story, story.Story);

            _app.Act(() => story.ShowBabyImageCommand.Execute());
            var photo = _app.Shown<ImageDialogPageViewModel>();
            Assert.Equal(served[1].ImageUrl, photo.ImageSource);
            _app.Act(() => photo.CloseDialogCommand.Execute());

            // Closing the photo dialog must return to the very same story view model, not a new
            // one.
            Assert.Same(story, _app.Shown<BabySaveStoryPageViewModel>());
            Assert.Contains($"I just met {served[1].BabyName}!", _app.Output(() => story.ShareCommand.Execute()));
        }

        [Fact]
        public void PartnersOpenTheirWebsite()
        {
            var partners = Open<PartnerListPageViewModel>("es", "Partners");
            var served = _app.Store.Content("es").Partners;
            Assert.Equal(served.Select(p => p.Text), partners.Partners.Select(p => p.PartnerName));

            Assert.Contains($"[Launcher] open {served[2].WebsiteUrl}", _app.Output(() => partners.Partners[2].OpenWebsiteCommand.Execute()));
        }

        [Fact]
        public void QuestionsShowTheirAnswerWhenTapped()
        {
            var faq = Open<FaqPageViewModel>("es", "Faq");
            var served = _app.Store.Content("es").Faq;
            Assert.Equal(served.Select(q => q.QuestionText), faq.Questions.Select(q => q.QuestionText));

            // The first expanding control on the FAQ page belongs to the first served question.
            var question = All<ExpandingContentDisplayControl>(_app.WaitFor<FaqPage>()).First();
            // Before the tap, no visible label in that control holds the answer text.
            Assert.DoesNotContain(All<Label>(question), l => l.Text == served[0].AnswerText && l.IsVisible);
            // `Single` requires exactly one gesture recognizer on the control. Tapping it is what
            // makes the answer label visible.
            _app.Act(() => ((TapGestureRecognizer)question.GestureRecognizers.Single()).SendTapped(question));
            Assert.Contains(All<Label>(question), l => l.Text == served[0].AnswerText && l.IsVisible);
        }

        [Fact]
        public void SignedInFeedbackReachesTheServerUnderTheAccount()
        {
            _app.SignUp();
            // Marks the reminder question as already asked before the home page opens, so it does
            // not come up on the way to the feedback page.
            _app.Resolve<SettingsService>().SetHasAskedAboutReminders();
            var feedback = Open<FeedbackPageViewModel>("en", "Feedback");
            Assert.True(feedback.IsLoggedIn);

            _app.Act(() => feedback.Feedback.Value = "The reminders help me a lot.");
            _app.Act(() => feedback.SubmitCommand.Execute());

            var sent = _app.Store.Feedback.Last();
            // The tuple compares user id, text and email in one assertion. The casts give the
            // expected tuple the same element types as the sent one. Signed-in feedback goes under
            // the account id and carries no email.
            Assert.Equal(((int?)Settings.Authentication.CurrentUserId, "The reminders help me a lot.", (string)null), (sent.UserId, sent.Feedback.Feedback, sent.Feedback.Email));
            var thanks = _app.Shown<MessageDialogPageViewModel>();
            Assert.Equal(_app.Resolve<TranslationService>().Translate("FeedbackSent"), thanks.Message);
            _app.Act(() => thanks.CloseDialogCommand.Execute());
            _app.WaitFor<LandingPage>();
        }

        [Fact]
        public void SignedOutFeedbackNeedsTextAndAnyEmailGivenMustBeAnAddress()
        {
            // A user id of int.MinValue with an empty token is how these tests mean signed out;
            // CountTests uses the same id.
            Settings.Authentication.CurrentUserId = int.MinValue;
            Settings.Authentication.Token = string.Empty;
            var feedback = Open<FeedbackPageViewModel>("en", "Feedback");
            // The count before any submit lets the test prove that refused submits add nothing to
            // the store.
            var count = _app.Store.Feedback.Count;

            _app.Act(() => feedback.SubmitCommand.Execute());
            // An empty feedback text is refused and marks the Feedback field invalid.
            Assert.False(feedback.Feedback.IsValid);

            _app.Act(() => feedback.Feedback.Value = "Please add a dark theme.");
            _app.Act(() => feedback.Email.Value = "not an address");
            _app.Act(() => feedback.SubmitCommand.Execute());
            Assert.False(feedback.Email.IsValid);
            // A malformed email blocks sending even though the text is valid.
            Assert.Equal(count, _app.Store.Feedback.Count);

            _app.Act(() => feedback.Email.Value = "parent@example.org");
            _app.Act(() => feedback.SubmitCommand.Execute());
            _app.Shown<MessageDialogPageViewModel>();
            var sent = _app.Store.Feedback.Last();
            // Signed-out feedback reaches the store with no user id and with the email as given.
            Assert.Equal(((int?)null, "Please add a dark theme.", "parent@example.org"), (sent.UserId, sent.Feedback.Feedback, sent.Feedback.Email));
        }

        [Fact]
        public void AnUnreachableServerShowsTheErrorStateUntilItIsBack()
        {
            Settings.Authentication.CurrentUserId = int.MinValue;
            Settings.Language = "en";
            _app.Home();
            var address = Configuration.CurrentConfiguration.BaseApiUrl;
            // Binding to port 0 makes the system pick a free loopback port. Stopping the listener
            // right away leaves that port with nothing listening, so requests to it are refused.
            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            var endpoint = closed.LocalEndpoint;
            closed.Stop();
            // Declared outside the try so the story list can be refreshed after the real address
            // is restored.
            BabySaveStoryListPageViewModel stories;
            try
            {
                // The trailing slash keeps the same form of base address the app is configured
                // with.
                Configuration.CurrentConfiguration.BaseApiUrl = $"http://{endpoint}/";
                _app.Menu("Videos");
                Assert.Equal(LayoutState.Error, Loaded(_app.Shown<VideoCategoryTypeListPageViewModel>()).CurrentState);
                _app.Menu("Resources");
                Assert.Equal(LayoutState.Error, Loaded(_app.Shown<ResourceListPageViewModel>()).CurrentState);
                _app.Menu("Partners");
                Assert.Equal(LayoutState.Error, Loaded(_app.Shown<PartnerListPageViewModel>()).CurrentState);
                _app.Menu("Faq");
                Assert.Equal(LayoutState.Error, Loaded(_app.Shown<FaqPageViewModel>()).CurrentState);

                _app.Menu("Feedback");
                var feedback = _app.Shown<FeedbackPageViewModel>();
                _app.Act(() => feedback.Feedback.Value = "Kept for another try.");
                _app.Act(() => feedback.SubmitCommand.Execute());
                var message = _app.Shown<MessageDialogPageViewModel>();
                Assert.Equal(_app.Resolve<TranslationService>().Translate("ErrorMessage"), message.Message);
                // A failed send shows the translated error message but leaves the page in Success
                // with the typed text kept for another try.
                Assert.Equal((LayoutState.Success, "Kept for another try."), (feedback.CurrentState, feedback.Feedback.Value));
                _app.Act(() => message.CloseDialogCommand.Execute());

                _app.Menu("BabySaves");
                stories = Loaded(_app.Shown<BabySaveStoryListPageViewModel>());
                // The baby-save list reports Empty rather than Error when the server cannot be
                // reached.
                Assert.Equal(LayoutState.Empty, stories.CurrentState);
            }
            finally
            {
                // Restored in finally so the later tests sharing this fixture reach the store even
                // when an assertion above fails.
                Configuration.CurrentConfiguration.BaseApiUrl = address;
            }

            _app.Act(() => stories.RefreshCommand.Execute());
            // After the refresh reaches the real server again, the list settles in None and holds
            // every served story.
            Assert.True(Looper.RunUntil(() => stories.CurrentState == LayoutState.None, AppFixture.Timeout));
            Assert.Equal(_app.Store.Content("en").BabySaves.Count, stories.BabySaves.Count);
        }
    }
}
