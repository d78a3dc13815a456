using DRALETO.Mobile.Application;
using DRALETO.Mobile.ViewModels;
using DRALETO.Mobile.ViewModels.Count;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace DRALETO.Tests
{
    [Collection(AppCollection.Name)]
    public class CountTests
    {
        private readonly AppFixture _app;

        public CountTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void SignedOutCountOfTenKicksIsRatedAndKeptOnThePhone()
        {
            Settings.Authentication.CurrentUserId = int.MinValue;
            Settings.KickData.ActivePregnancies = null;
            Settings.KickData.RecentKickSessions = null;

            var home = _app.Home();
            _app.Act(() => home.NavigateToKicksCommand.Execute());
            _app.Act(() => _app.Shown<NumberOfBabiesPageViewModel>().StartCountingCommand.Execute());

            var count = _app.Shown<CountPageViewModel>();
            var baby = (CountBabyViewModel)count.Babies.Single();
            for (var kick = 1; kick <= 10; kick++)
                _app.Act(() => baby.Count++);

            var finalize = _app.Shown<FinalizeKickSessionPageViewModel>();
            _app.Act(() => finalize.FinalizeKickSessionCommand.Execute());
            Assert.Empty(Settings.KickData.RecentKickSessions);

            _app.Act(() => finalize.KickStrengths.Single().Strength.Value = 4);
            _app.Act(() => finalize.FinalizeKickSessionCommand.Execute());

            _app.Shown<CountResultsPageViewModel>();
            var kicks = Settings.KickData.RecentKickSessions.Single().BabyKicks.Single();
            Assert.Equal(4, kicks.Strength);
            Assert.Equal(10, JsonConvert.DeserializeObject<List<DateTime>>(kicks.KickTimesJson).Count);
            Assert.Null(Settings.KickData.CurrentKickSession);
        }
    }
}
