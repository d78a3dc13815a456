/*
 * Drives the account screens end to end against the running web API from the shared fixture. Each
 * test first puts the global Settings into a known state. It then opens pages through the side
 * menu or through commands run inside Act, and waits for the expected view model with Shown.
 * Finally it checks both the phone's Settings and what the server stored, read back through
 * resolved services. Throughout, being signed out is marked by CurrentUserId being int.MinValue,
 * and English is set so messages compare with the literals here.
 */
using Android.OS;
using DRALETO.DTO.DatabaseDtos;
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Api;
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Services;
using DRALETO.Mobile.ViewModels;
using DRALETO.Mobile.ViewModels.Authentication;
using DRALETO.Mobile.ViewModels.Count;
using DRALETO.Mobile.Views;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using Application = Xamarin.Forms.Application;

namespace DRALETO.Tests
{
    /// <summary>
    /// Sharing the collection gives every test in it the one AppFixture instance, so the app, its
    /// Settings and the server's data carry over between tests; xUnit runs the tests of one
    /// collection one at a time, which this shared state needs.
    /// </summary>
    [Collection(AppCollection.Name)]
    public class AccountTests
    {
        private readonly AppFixture _app;

        public AccountTests(AppFixture app)
        {
            _app = app;
        }

        /// <summary>
        /// Signed out, the side menu's sign-in entry opens the choice between signing in and signing up.
        /// </summary>
        private AuthenticationLandingPageViewModel SignedOutAtSignIn()
        {
            // Resetting both the user id and the token expiry makes the app start signed out even
            // if an earlier test in the collection left a session behind.
            Settings.Authentication.CurrentUserId = int.MinValue;
            Settings.Authentication.TokenExpirationDate = default;
            // English is set before Home so the menu titles that Menu looks up and the texts shown
            // match the English literals the tests compare with.
            Settings.Language = "en";
            _app.Home();
            _app.Menu("SignIn");
            return _app.Shown<AuthenticationLandingPageViewModel>();
        }

        /// <summary>
        /// A new account, signed in and already asked about reminders, at the side menu entry with this key.
        /// </summary>
        private string SignedUpAt(string menuKey, string password = "a good password")
        {
            Settings.Language = "en";
            // SignUp creates the account on the server and leaves the app signed in with it before
            // Home restarts the app.
            var email = _app.SignUp(password);
            // Set before Home so the restart runs as for a user already asked about reminders.
            Settings.ApplicationStatus.HasAskedAboutReminders = true;
            _app.Home();
            _app.Menu(menuKey);
            return email;
        }

        /// <summary>
        /// The home page is the shell's page, whatever prompt it shows over it.
        /// </summary>
        private static bool AtHome() => ((Application.Current.MainPage as FlyoutPage)?.Detail as NavigationPage)?.CurrentPage is LandingPage;

        [Fact]
        public void CreatingAnAccountSignsInAndSavesTheContactInfoItAsksFor()
        {
            // A fresh Guid in "N" format (32 hex digits, no hyphens) makes the address unique, so
            // reruns against the same server never hit an existing account.
            var email = $"parent{Guid.NewGuid():N}@example.org";
            var landing = SignedOutAtSignIn();
            _app.Act(() => landing.SignUpCommand.Execute());
            // The command opens the create-account page; Shown pumps the main loop for up to the
            // fixture's timeout until its view model is current.
            var signUp = _app.Shown<CreateAccountPageViewModel>();
            _app.Act(() =>
            {
                signUp.UserName.Value = email;
                // The chained assignment gives both password fields the same value, so the match
                // rule passes.
                signUp.Password.Value = signUp.ConfirmPassword.Value = "a good password";
                signUp.SubmitCommand.Execute();
            });

            var contact = _app.Shown<ContactInfoPageViewModel>();
            // Reaching the contact page is not enough: the app must also be signed in, with a real
            // user id and a token that has not expired.
            Assert.NotEqual(int.MinValue, Settings.Authentication.CurrentUserId);
            Assert.True(Settings.Authentication.TokenExpirationDate > DateTime.UtcNow);
            Assert.Equal(email, contact.Email.Value);
            Assert.Contains(contact.Races, r => r.Name == "Asian");
            _app.Act(() =>
            {
                contact.FirstName.Value = "Ada";
                contact.PostalCode.Value = "12345";
                // Every question gets an answer, choice questions their first option and free-text
                // ones a fixed text, so the saved response count checked at the end must equal the
                // number of questions.
                contact.Race = contact.Races.First();
                contact.Ethnicity = contact.Ethnicities.Last();
                foreach (var question in contact.OnboardingQuestions.OfType<MultipleChoiceOnboardingQuestionViewModel>())
                    question.Option = question.Options.First();
                foreach (var question in contact.OnboardingQuestions.OfType<FreeTextOnboardingQuestionViewModel>())
                    question.UserText.Value = "twins";
                contact.SubmitCommand.Execute();
            });

            // Submitting returns to the home page; RunUntil pumps the main loop and gives false if
            // that does not happen within the timeout.
            Assert.True(Looper.RunUntil(AtHome, AppFixture.Timeout));
            // Reads back what the server stored for this user, blocking on a thread-pool task for
            // the result.
            var saved = Task.Run(() => _app.Resolve<UserService>().GetDemographicsPost()).Result;
            Assert.Equal(("Ada", email, "12345"), (saved.ContactInformation.FirstName, saved.ContactInformation.Email, saved.ContactInformation.PostalCode));
            Assert.Equal(contact.OnboardingQuestions.Count, saved.OnboardingQuestionResponses.Count);
        }

        [Fact]
        public void SignUpShowsAMessageForEachBadFieldAndTheServerRefusesASecondAccountForAnAddress()
        {
            var email = _app.SignUp();
            _app.Act(() => SignedOutAtSignIn().SignUpCommand.Execute());
            var signUp = _app.Shown<CreateAccountPageViewModel>();
            var ts = _app.Resolve<TranslationService>();

            _app.Act(() => signUp.SubmitCommand.Execute());
            // Distinct collapses the three messages, and equality with a one-item array holds only
            // when every field shows FieldIsRequired; a null or different message on any field
            // would add a second item and fail.
            Assert.Equal(new[] { ts.Translate("FieldIsRequired") }, new[] { signUp.UserName, signUp.Password, signUp.ConfirmPassword }.Select(f => f.ErrorMessage).Distinct());
            _app.Act(() =>
            {
                // Each value breaks one rule: an address with no @ sign, a five-letter password
                // and a confirmation that differs. Each field must then report its own message.
                signUp.UserName.Value = "parent.example.org";
                signUp.Password.Value = "short";
                signUp.ConfirmPassword.Value = "shorter";
                signUp.SubmitCommand.Execute();
            });
            Assert.Equal((ts.Translate("InvalidFormat"), ts.Translate("PasswordLength"), ts.Translate("PasswordMatch")),
                (signUp.UserName.ErrorMessage, signUp.Password.ErrorMessage, signUp.ConfirmPassword.ErrorMessage));
            // Failing validation must not sign anyone in.
            Assert.Equal(int.MinValue, Settings.Authentication.CurrentUserId);

            _app.Act(() =>
            {
                // Now every field is valid, so the refusal can only come from the server, which
                // already has this address from the account made at the start.
                signUp.UserName.Value = email;
                signUp.Password.Value = signUp.ConfirmPassword.Value = "another password";
                signUp.SubmitCommand.Execute();
            });
            Assert.Equal("An account with this e-mail address already exists.", _app.Shown<MessageDialogPageViewModel>().Message);
            Assert.Equal(int.MinValue, Settings.Authentication.CurrentUserId);
        }

        [Fact]
        public void SigningInShowsTheServersRefusalThenKeepsTheWaitingSessionAndFetchesThePregnancies()
        {
            var email = _app.SignUp();
            // The pregnancy is saved while SignUp's session is still active, so the server holds
            // it for this account before the app is signed out.
            var pregnancy = new PregnancyDto { Id = Guid.NewGuid(), DueDateUtc = DateTime.UtcNow.Date.AddDays(30), ExpectedChildren = 1, Babies = { new BabyDto { Id = Guid.NewGuid(), Name = "Ada" } } };
            Assert.True(Task.Run(() => _app.Resolve<PregnancyApiCalls>().SavePregnancy(pregnancy)).Result.WasSuccessful);
            // Signing out locally and clearing the cached pregnancies and sessions means the
            // values checked at the end can only have come from the sign-in.
            Settings.Authentication.CurrentUserId = int.MinValue;
            Settings.Authentication.TokenExpirationDate = default;
            Settings.KickData.ActivePregnancies = null;
            Settings.KickData.RecentKickSessions = null;
            Settings.Language = "en";

            var home = _app.Home();
            _app.Act(() => home.NavigateToKicksCommand.Execute());
            // The count is taken while signed out, so its session is kept on the phone with no
            // user.
            _app.Act(() => _app.Shown<NumberOfBabiesPageViewModel>().StartCountingCommand.Execute());
            // Single asserts that exactly one baby is being counted.
            var baby = (CountBabyViewModel)_app.Shown<CountPageViewModel>().Babies.Single();
            // Each count is its own Act, as ten separate taps; after the tenth the finalize page
            // is expected.
            for (var kick = 1; kick <= 10; kick++)
                _app.Act(() => baby.Count++);
            var finalize = _app.Shown<FinalizeKickSessionPageViewModel>();
            _app.Act(() => finalize.KickStrengths.Single().Strength.Value = 3);
            _app.Act(() => finalize.FinalizeKickSessionCommand.Execute());
            _app.Act(() => _app.Shown<CountResultsPageViewModel>().FinishSessionCommand.Execute());
            // Accepting the prompt leads to the sign-in choice, from which the login page is
            // opened.
            _app.Act(() => _app.Shown<PromptDialogPageViewModel>().PositiveCommand.Execute());
            _app.Act(() => _app.Shown<AuthenticationLandingPageViewModel>().LoginCommand.Execute());

            var signIn = _app.Shown<SignInPageViewModel>();
            _app.Act(() =>
            {
                signIn.Email.Value = email;
                signIn.Password.Value = "a wrong password";
                signIn.SignInCommand.Execute();
            });
            var refusal = _app.Shown<MessageDialogPageViewModel>();
            // The refusal text comes from the server, and the id stays int.MinValue because
            // nothing was signed in.
            Assert.Equal("The e-mail address or the password is not right.", refusal.Message);
            Assert.Equal(int.MinValue, Settings.Authentication.CurrentUserId);
            // Closing the dialog returns to the same sign-in view model for the second attempt.
            _app.Act(() => refusal.CloseDialogCommand.Execute());

            _app.Act(() =>
            {
                signIn.Password.Value = "a good password";
                signIn.SignInCommand.Execute();
            });
            _app.Shown<ContactInfoPageViewModel>();
            var userId = Settings.Authentication.CurrentUserId;
            Assert.NotEqual(int.MinValue, userId);
            Assert.True(Settings.Authentication.TokenExpirationDate > DateTime.UtcNow);
            // After sign-in the phone holds the pregnancy saved earlier on the server, and the one
            // session counted while signed out now carries the new user's id.
            Assert.Equal(pregnancy.Id, Settings.KickData.ActivePregnancies.Single().PregnancyId);
            Assert.Equal(userId, Settings.KickData.RecentKickSessions.Single().UserId);
        }

        [Fact]
        public void ForgotPasswordAsksForTheAddressThenShowsTheServersAnswer()
        {
            var email = _app.SignUp();
            _app.Act(() => SignedOutAtSignIn().LoginCommand.Execute());
            var signIn = _app.Shown<SignInPageViewModel>();

            // With the address field empty, the command only marks it invalid; the local
            // ShownModel then checks at once that no other page or dialog opened.
            _app.Act(() => signIn.ForgotPasswordCommand.Execute());
            Assert.False(signIn.Email.IsValid);
            Assert.IsType<SignInPageViewModel>(ShownModel());

            _app.Act(() => signIn.Email.Value = email);
            _app.Act(() => signIn.ForgotPasswordCommand.Execute());
            // With an address filled in, the server's answer is shown; only its start is compared.
            Assert.StartsWith("If an account has this e-mail address", _app.Shown<MessageDialogPageViewModel>().Message);
        }

        [Fact]
        public void EachProviderSignsInOnceAndFacebookOpensTheMigrationPage()
        {
            SignedOutAtSignIn();
            // Reminders are marked as asked so each sign-in comes home as for a user already
            // asked.
            Settings.ApplicationStatus.HasAskedAboutReminders = true;
            foreach (var provider in new[] { "Google", "Apple", "Microsoft", "Twitter" })
            {
                // From the second provider on, the previous sign-in is undone by clearing the user
                // id, and the sign-in entry is opened again from the menu.
                if (Settings.Authentication.CurrentUserId != int.MinValue)
                {
                    Settings.Authentication.CurrentUserId = int.MinValue;
                    _app.Menu("SignIn");
                }
                _app.Act(() => _app.Shown<AuthenticationLandingPageViewModel>().LoginCommand.Execute());
                var signIn = _app.Shown<SignInPageViewModel>();
                var completions = 0;
                // Counts only events whose IsLoading is false, that is finished sign-ins. The
                // handler is attached for each provider and removed afterwards, so counts never
                // add up across the loop.
                EventHandler<AuthService.AuthServiceEventArgs> completed = (s, e) => completions += e.IsLoading ? 0 : 1;
                _app.Resolve<AuthService>().TriggerLoading += completed;
                // Reflection reads each provider's command by name, for example "Google" gives the
                // GoogleCommand property, so one loop covers all four providers.
                var command = (DelegateCommand)typeof(BaseAuthenticationPageViewModel).GetProperty(provider + "Command").GetValue(signIn.BaseAuthenticationPage);
                _app.Act(() => command.Execute());
                // The provider name is the failure message, so a timeout names the provider that
                // did not reach the home page signed in.
                Assert.True(Looper.RunUntil(() => _app.Resolve<AuthService>().IsLoggedIn() && AtHome(), AppFixture.Timeout), provider);
                // An extra second of pumping gives a second completion time to arrive, which the
                // check for exactly one below would then catch.
                Looper.Pump(TimeSpan.FromSeconds(1));
                _app.Resolve<AuthService>().TriggerLoading -= completed;
                Assert.Equal(1, completions);
            }

            _app.Act(() => SignedOutAtSignIn().LoginCommand.Execute());
            var facebook = _app.Shown<SignInPageViewModel>().BaseAuthenticationPage.FacebookCommand;
            // Output captures the console during the tap. This provider opens the migration page
            // in the browser instead of signing in, so the sign-in page stays and the user stays
            // signed out.
            Assert.Contains("[Browser] open https://app.example/facebook-migration", _app.Output(() => _app.Act(() => facebook.Execute())));
            Assert.IsType<SignInPageViewModel>(ShownModel());
            Assert.Equal(int.MinValue, Settings.Authentication.CurrentUserId);
        }

        [Fact]
        public void ContactInfoOpensWithTheSavedAnswersAndSavesTheChangesOnTheServer()
        {
            var email = SignedUpAt("Home");
            // The research opt-in is saved on its own, so the end of the test can check that
            // saving the contact info keeps it.
            Assert.True(Task.Run(() => _app.Resolve<UserService>().SaveUserDemographics(new UserDemographicsDto { UserSettings = new UserSettingsDto { ResearchOptIn = true } })).Result.WasSuccessful);
            var questions = Task.Run(() => _app.Resolve<OnboardingQuestionService>().GetOnboardingQuestions()).Result;
            // The first question with type id 2 is answered with its last option and a free text;
            // the reopened page must later show exactly this answer.
            var first = questions.First(q => q.OnboardingQuestionTypeId == 2);
            var answer = new OnboardingQuestionResponseDto { OnboardingQuestionId = first.Id, OnboardingQuestionOptionId = first.OnboardingQuestionOptions.Last().Id, UserText = "a poster" };
            Assert.True(Task.Run(() => _app.Resolve<UserService>().SaveContactInfo(Settings.Authentication.CurrentUserId, "Ada", email, "12345", "Not Hispanic or Latino", 2, true, new[] { answer })).Result.WasSuccessful);
            _app.Menu("Account");
            var account = _app.Shown<AccountPageViewModel>();
            // With the API unreachable, the contact page opened from the account menu must end in
            // its Error layout state.
            _app.Offline(() =>
            {
                _app.Act(() => account.MenuItems[0].OpenActionCommand.Execute());
                var unloaded = _app.Shown<ContactInfoPageViewModel>();
                Looper.Pump(TimeSpan.FromSeconds(1));
                Assert.Equal(LayoutState.Error, unloaded.CurrentState);
            });
            // Back goes through the Android activity and returns to the account page, so the
            // contact page can be reopened while online.
            _app.Act(() => Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.PerformBackPressed());
            _app.Act(() => _app.Shown<AccountPageViewModel>().MenuItems[0].OpenActionCommand.Execute());

            var contact = _app.Shown<ContactInfoPageViewModel>();
            // Loading has finished once the question list holds as many items as the server
            // returned.
            Assert.True(Looper.RunUntil(() => contact.OnboardingQuestions?.Count == questions.Count, AppFixture.Timeout));
            Assert.Equal(("Ada", "Asian", "Not Hispanic or Latino", true), (contact.FirstName.Value, contact.Race.Name, contact.Ethnicity.Name, contact.EmailCommunication));
            var asked = contact.OnboardingQuestions.OfType<MultipleChoiceOnboardingQuestionViewModel>().First();
            Assert.Equal(("Other", "a poster", true), (asked.Option.Display, asked.UserText, asked.ShowUserEntry));

            _app.Act(() =>
            {
                contact.PostalCode.Value = "54321";
                contact.Race = contact.Races.Last();
                // Skip(1) leaves the first choice question on its saved answer, so its free text
                // must survive the save.
                foreach (var question in contact.OnboardingQuestions.OfType<MultipleChoiceOnboardingQuestionViewModel>().Skip(1))
                    question.Option = question.Options.First();
                contact.SubmitCommand.Execute();
            });
            _app.Shown<AccountPageViewModel>();
            var saved = Task.Run(() => _app.Resolve<UserService>().GetDemographicsPost()).Result;
            // The opt-in saved separately is still true after the contact save.
            Assert.Equal(("54321", 7, (bool?)true), (saved.ContactInformation.PostalCode, saved.ContactInformation.Race, saved.UserSettings.ResearchOptIn));
            Assert.Equal("a poster", saved.OnboardingQuestionResponses.Single(r => r.OnboardingQuestionId == first.Id).UserText);
        }

        [Fact]
        public void PreferencesKeepTheOptInsOnTheServerAndShowTheAppInTheChosenLanguage()
        {
            SignedUpAt("Preferences");
            var preferences = _app.Shown<PreferencesPageViewModel>();
            // The page loads the opt-ins from the server, and nothing is changed until it reaches
            // Success.
            Assert.True(Looper.RunUntil(() => preferences.CurrentState == LayoutState.Success, AppFixture.Timeout));

            _app.Act(() => preferences.EmailOptIn = true);
            _app.Act(() => preferences.ResearchOptIn = true);
            Assert.Contains("[OpenUri] https://www.charity.example/about-us/privacy-policy/", _app.Output(() => _app.Act(() => preferences.PrivacyPolicyCommand.Execute())));
            // Choosing Spanish rebuilds the page: a new view model instance is shown and the
            // language setting becomes "es".
            _app.Act(() => preferences.Language = preferences.Languages.Single(l => l.LanguageCode == "es"));

            var again = _app.Shown<PreferencesPageViewModel>();
            Assert.NotSame(preferences, again);
            Assert.Equal("es", Settings.Language);
            // The rebuilt page loads again from the server and must show the opt-ins set before
            // the language change; the server must hold all three values.
            Assert.True(Looper.RunUntil(() => again.CurrentState == LayoutState.Success, AppFixture.Timeout));
            Assert.True(again.EmailOptIn && again.ResearchOptIn);
            var saved = Task.Run(() => _app.Resolve<UserService>().GetDemographicsPost()).Result.UserSettings;
            Assert.Equal(("es", true, true), (saved.Language, saved.EmailOptIn, saved.ResearchOptIn));
        }

        [Fact]
        public void ChangingThePasswordNeedsAMatchingConfirmationThenOnlyTheNewOneSignsIn()
        {
            // The account is created with this password so the current-password field below can
            // match it.
            var email = SignedUpAt("Account", "first password");
            _app.Act(() => _app.Shown<AccountPageViewModel>().MenuItems[1].OpenActionCommand.Execute());
            var change = _app.Shown<ChangePasswordPageViewModel>();

            _app.Act(() =>
            {
                change.Password.Value = "first password";
                change.NewPassword.Value = "second password";
                // The confirmation differs from the new password by one letter, which must leave
                // the confirmation field invalid.
                change.ConfirmPassword.Value = "second pasword";
                change.SubmitCommand.Execute();
            });
            Assert.False(change.ConfirmPassword.IsValid);
            _app.Act(() =>
            {
                change.ConfirmPassword.Value = "second password";
                change.SubmitCommand.Execute();
            });
            // A matching confirmation leads to a message dialog, and closing it returns to the
            // account page.
            var done = _app.Shown<MessageDialogPageViewModel>();
            _app.Act(() => done.CloseDialogCommand.Execute());
            _app.Shown<AccountPageViewModel>();

            var auth = _app.Resolve<AuthService>();
            // Checked directly against the server: the old password must now fail and the new one
            // must succeed.
            Assert.False(Task.Run(() => auth.AuthenticateWithEmailAndPassword(email, "first password")).Result.WasSuccessful);
            Assert.True(Task.Run(() => auth.AuthenticateWithEmailAndPassword(email, "second password")).Result.WasSuccessful);
        }

        [Fact]
        public void SigningOutForgetsTheUserAndGoesHome()
        {
            SignedUpAt("Account");
            // A cached session is planted so that signing out can be seen to clear it.
            Settings.KickData.RecentKickSessions = new List<KickSessionDto> { new KickSessionDto { Id = Guid.NewGuid() } };
            _app.Act(() => _app.Shown<AccountPageViewModel>().MenuItems[2].OpenActionCommand.Execute());

            Assert.True(Looper.RunUntil(AtHome, AppFixture.Timeout));
            Assert.Equal(int.MinValue, Settings.Authentication.CurrentUserId);
            // Signed out means no user id, an empty token and no cached sessions.
            Assert.Empty(Settings.Authentication.Token);
            Assert.Empty(Settings.KickData.RecentKickSessions);
        }

        [Fact]
        public void DeletingTheAccountAsksFirstThenTheServerForgetsIt()
        {
            var email = SignedUpAt("Account");
            var account = _app.Shown<AccountPageViewModel>();
            // The fourth entry asks before deleting; cancelling must leave the account page shown
            // and the user signed in.
            _app.Act(() => account.MenuItems[3].OpenActionCommand.Execute());
            _app.Act(() => _app.Shown<PromptDialogPageViewModel>().CancelCommand.Execute());
            Assert.IsType<AccountPageViewModel>(ShownModel());
            Assert.NotEqual(int.MinValue, Settings.Authentication.CurrentUserId);

            _app.Act(() => account.MenuItems[3].OpenActionCommand.Execute());
            // Confirming deletes the account: the app goes home signed out, and the server no
            // longer accepts the old credentials.
            _app.Act(() => _app.Shown<PromptDialogPageViewModel>().PositiveCommand.Execute());
            Assert.True(Looper.RunUntil(AtHome, AppFixture.Timeout));
            Assert.Equal(int.MinValue, Settings.Authentication.CurrentUserId);
            var signIn = Task.Run(() => _app.Resolve<AuthService>().AuthenticateWithEmailAndPassword(email, "a good password")).Result;
            Assert.False(signIn.WasSuccessful);
        }

        /// <summary>
        /// Unlike the fixture's Shown, this reads only the current page's binding context and does
        /// not wait, so it checks what is shown at that very moment.
        /// </summary>
        private static object ShownModel() => FormsAppCompatActivity.CurrentPage?.BindingContext;
    }
}
