using Android.OS;
using DRALETO.Mobile;
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Services;
using DRALETO.Mobile.ViewModels;
using DRALETO.Mobile.ViewModels.SideMenu;
using DRALETO.Mobile.Views;
using DRALETO.Mobile.Droid;
using DraletoApi;
using Microsoft.AspNetCore.Builder;
using Prism.Ioc;
using System;
using System.IO;
using System.Linq;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace DRALETO.Tests
{
    /// <summary>
    /// The web API on a free loopback port and the app started as the phone starts it, through
    /// SplashActivity, with a fresh data folder. Everything runs on the app's one main-thread loop.
    /// </summary>
    public class AppFixture : IDisposable
    {
        public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);

        private readonly WebApplication _server;

        public AppFixture()
        {
            _server = DraletoApiServer.Create(new[] { "--urls", "http://127.0.0.1:0" });
            _server.StartAsync().Wait();
            Environment.SetEnvironmentVariable("DRALETO_API_URL", _server.Urls.First() + "/");
            Environment.SetEnvironmentVariable("DRALETO_DATA_DIR", Path.Combine(Path.GetTempPath(), "draleto-tests-" + Guid.NewGuid()));
        }

        public ApiStore Store => _server.Services.GetService(typeof(ApiStore)) as ApiStore;

        /// <summary>
        /// Starts the app again, as when the user opens it.
        /// </summary>
        public void Start()
        {
            var activity = new SplashActivity();
            Looper.Run(() =>
            {
                activity.PerformCreate(null);
                activity.PerformResume();
            });
        }

        /// <summary>
        /// Opens the app on its home page, past the first run and the what's-new dialog.
        /// </summary>
        public LandingPageViewModel Home()
        {
            Settings.ApplicationStatus.EulaAccepted = true;
            Settings.ApplicationStatus.HowToShown = true;
            Settings.AppVersion.BuildHistory = new System.Collections.Generic.Dictionary<string, string> { [Xamarin.Essentials.AppInfo.VersionString] = Xamarin.Essentials.AppInfo.BuildString };
            Start();
            // The home page has loaded once it leaves Loading; a prompt may then be shown over it.
            Assert.True(Looper.RunUntil(() => Landing()?.CurrentState == LayoutState.None || FormsAppCompatActivity.CurrentPage is MovementStrengthDialogPage, Timeout));
            if (FormsAppCompatActivity.CurrentPage is MovementStrengthDialogPage)
                Act(() => Shown<MovementStrengthDialogPageViewModel>().CloseCommand.Execute());
            return Landing();
        }

        private static LandingPageViewModel Landing()
        {
            var detail = (Xamarin.Forms.Application.Current?.MainPage as MasterDetailPage)?.Detail as NavigationPage;
            return detail?.CurrentPage?.BindingContext as LandingPageViewModel;
        }

        /// <summary>
        /// Creates an account on the web API and signs in with it, as the create-account page
        /// does; returns its e-mail address.
        /// </summary>
        public string SignUp(string password = "a good password")
        {
            var email = $"parent{Guid.NewGuid():N}@example.org";
            var auth = Resolve<AuthService>();
            var result = System.Threading.Tasks.Task.Run(() => auth.CreateAccount(email, password, password)).Result;
            Assert.True(result.WasSuccessful, result.Message);
            return email;
        }

        /// <summary>
        /// Runs the action with the web API out of the phone's reach, as when the network is lost.
        /// </summary>
        public void Offline(Action action)
        {
            var configuration = DRALETO.Mobile.Config.Configuration.CurrentConfiguration;
            var url = configuration.BaseApiUrl;
            var closed = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            closed.Start();
            configuration.BaseApiUrl = $"http://127.0.0.1:{((System.Net.IPEndPoint)closed.LocalEndpoint).Port}/";
            closed.Stop();
            try
            {
                action();
            }
            finally
            {
                configuration.BaseApiUrl = url;
            }
        }

        public T Resolve<T>()
        {
            if (Xamarin.Forms.Application.Current == null)
                Start();
            return ((DraletoApp)Xamarin.Forms.Application.Current).Container.Resolve<T>();
        }

        /// <summary>
        /// Runs the main loop until a page of this type is the one shown, and returns it.
        /// </summary>
        public TPage WaitFor<TPage>() where TPage : Page
        {
            Assert.True(Looper.RunUntil(() => FormsAppCompatActivity.CurrentPage is TPage, Timeout), $"{typeof(TPage).Name} is not shown; {FormsAppCompatActivity.CurrentPage?.GetType().Name} is");
            return (TPage)FormsAppCompatActivity.CurrentPage;
        }

        /// <summary>
        /// The view model of the page or dialog shown now.
        /// </summary>
        public TViewModel Shown<TViewModel>()
        {
            Assert.True(Looper.RunUntil(() => ShownModel() is TViewModel, Timeout), $"{typeof(TViewModel).Name} is not shown; {ShownModel()?.GetType().Name} is");
            return (TViewModel)ShownModel();
        }

        private static object ShownModel()
        {
            var page = FormsAppCompatActivity.CurrentPage;
            var content = (page as ContentPage)?.Content;
            return page?.BindingContext ?? content?.BindingContext ?? (content as Grid)?.Children.LastOrDefault()?.BindingContext;
        }

        /// <summary>
        /// Does what a tap does: runs the action on the main thread, then lets the app settle.
        /// </summary>
        public void Act(Action action)
        {
            Looper.Run(action);
            Looper.Pump(TimeSpan.FromMilliseconds(300));
        }

        public void Dispose()
        {
            _server.StopAsync().Wait();
        }

        /// <summary>
        /// Opens the side menu and taps the entry with this title's translation key.
        /// </summary>
        public void Menu(string titleKey)
        {
            var flyout = (FlyoutPage)Xamarin.Forms.Application.Current.MainPage;
            var menu = ((Grid)((ContentPage)flyout.Flyout).Content).Children.OfType<ListView>().Single();
            var title = Translate(titleKey);
            Act(() => flyout.IsPresented = true);
            Act(() => menu.SelectedItem = menu.ItemsSource.Cast<SideMenuItem>().Single(i => i.Title == title));
        }

        public string Translate(string key) => Resolve<TranslationService>().Translate(key);

        /// <summary>
        /// What a user action writes to the output, where device actions (links, calls, shares) go,
        /// waiting for the expected line when one is given.
        /// </summary>
        public string Output(Action action, string expected = null)
        {
            var output = Console.Out;
            var written = new StringWriter();
            Console.SetOut(TextWriter.Synchronized(written));
            try
            {
                Act(action);
                if (expected != null)
                    Assert.True(Looper.RunUntil(() => written.ToString().Contains(expected), Timeout), $"No \"{expected}\" in: {written}");
            }
            finally
            {
                Console.SetOut(output);
            }
            return written.ToString();
        }

        /// <summary>
        /// Adds an active pregnancy with these babies for the signed-in user, as the pregnancy page does.
        /// </summary>
        public DRALETO.DTO.PregnancyStatsDto AddPregnancy(params string[] babyNames)
        {
            var babies = babyNames.Select((name, i) => new DRALETO.DTOs.DatabaseDtos.BabyDto { Id = Guid.NewGuid(), Name = name, BabyIndex = i }).ToList();
            var pregnancies = Resolve<PregnancyService>();
            var result = System.Threading.Tasks.Task.Run(() => pregnancies.SavePregnancy(Settings.Authentication.CurrentUserId, Guid.NewGuid(), DateTime.UtcNow.Date.AddDays(60), babies.Count, babies)).Result;
            Assert.True(result.WasSuccessful, result.Message);
            return result.Data;
        }
    }

    [CollectionDefinition(Name)]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
        public const string Name = "App";
    }
}
