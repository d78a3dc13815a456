using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Api;
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Services;
using System;
using System.Linq;
using Xunit;

namespace DRALETO.Tests
{
    [Collection(AppCollection.Name)]
    public class ApiTests
    {
        private readonly AppFixture _app;

        public ApiTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public async System.Threading.Tasks.Task AccountsSignInOnlyWithTheirPasswordAndKeepTheirPregnancies()
        {
            var auth = _app.Resolve<AuthService>();
            var pregnancies = _app.Resolve<PregnancyApiCalls>();
            var email = $"parent{Guid.NewGuid():N}@example.org";

            var created = await auth.CreateAccount(email, "first password", "first password");
            Assert.True(created.WasSuccessful, created.Message);
            Assert.Equal(created.Data, Settings.Authentication.CurrentUserId);

            var refused = await auth.AuthenticateWithEmailAndPassword(email, "wrong password");
            Assert.False(refused.WasSuccessful);
            Assert.False(string.IsNullOrEmpty(refused.Message));

            var signedIn = await auth.AuthenticateWithEmailAndPassword(email, "first password");
            Assert.True(signedIn.WasSuccessful, signedIn.Message);

            var pregnancy = new PregnancyDto { Id = Guid.NewGuid(), DueDateUtc = DateTime.UtcNow.Date.AddDays(60), ExpectedChildren = 2,
                Babies = { new BabyDto { Id = Guid.NewGuid(), Name = "Ada", BabyIndex = 0 }, new BabyDto { Id = Guid.NewGuid(), Name = "Ben", BabyIndex = 1 } } };
            var saved = await pregnancies.SavePregnancy(pregnancy);
            Assert.True(saved.WasSuccessful, saved.Message);
            Assert.Equal(pregnancy.Id, saved.Data.PregnancyId);

            var read = (await pregnancies.GetPregnancies()).Data.Single(p => p.Id == pregnancy.Id);
            Assert.Equal(pregnancy.DueDateUtc, read.DueDateUtc.ToUniversalTime());
            Assert.Equal(new[] { "Ada", "Ben" }, read.Babies.OrderBy(b => b.BabyIndex).Select(b => b.Name));
        }
    }
}
