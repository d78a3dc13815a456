/*
 * Starts the Prism application on a DryIoc container. The constructor sets up the shimmer layout
 * with the screen density, and OnStart starts telemetry. OnInitialized loads the XAML, resets
 * per-session static flags and initializes configuration and container-resolved services. It then
 * starts data sync, image preloading and notification cleanup without waiting for them. Finally it
 * navigates to language selection or the landing page, depending on whether the EULA was accepted.
 */
using Prism;
using Prism.DryIoc;
using Prism.Ioc;
using System;
using DRALETO.Mobile.Application;
using static DRALETO.Mobile.Application.Settings;
using DRALETO.Mobile.Config;
using DRALETO.Mobile.Services;
using DRALETO.Mobile.Utilities;
using DRALETO.Mobile.Views;
using DryIoc;
using System.Threading.Tasks;
using FFImageLoading;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DRALETO.Mobile.Views.Authorization;
using XFShimmerLayout.Controls;
using Xamarin.Essentials;
using Grid = Xamarin.Forms.Grid;

namespace DRALETO.Mobile
{
    public partial class DraletoApp : PrismApplication
    {
        public static IContainer AppContainer { get; set; }

        /// <summary>
        /// Passes a null platform initializer, so only registrations made by the base class and
        /// this class apply.
        /// </summary>
        public DraletoApp() : this(null)
        {
        }

        public DraletoApp(IPlatformInitializer initializer) : base(initializer, true)
        {
            //need to initialize shimmerlayout code from a platform level to inject components like the graphics factory and display density
            // these are usually done in the mobile platform startup class, but DRALETO are doing this in the PCL code. 
            // For standard DRALETO application, we want to invoke this in a way that should only be required on one place (here).

            ShimmerLayout.Init(DeviceDisplay.MainDisplayInfo.Density);


        }

        /// <summary>
        /// Telemetry is initialized before the base start logic runs, so it is ready for anything
        /// that follows.
        /// </summary>
        protected override void OnStart()
        {
            TelemetryReporting.Initialize();
            base.OnStart();
        }

        /// <summary>
        /// Declared async void, so the caller cannot await it and exceptions are not returned to
        /// any caller.
        /// </summary>
        protected override async void OnInitialized()
        {
          
            // Loads this class's XAML before anything below runs.
            InitializeComponent();


            try
            {
                // Fail safe - reset sync timestamps.
                DevOptionsService.Token_SyncStartTimeUtc = DateTime.MinValue;
                DevOptionsService.Sync_SyncStartTimeUtc = DateTime.MinValue;
                // These static flags are set to fixed starting values on each initialization, so
                // this session starts from known values. The token recheck count, for example,
                // always starts at 2.
                AppVersion.CheckedSupported = false;
                Authentication.TokenSyncRecheckCount = 2;
                Authentication.HasRefreshedTokenThisSession = false;
                ApplicationStatus.ShowedFinishPregnancyMessage = false;

                // Configuration is initialized before TimeSpanUtilities, which receives the
                // container.
                Configuration.Initialize();
                TimeSpanUtilities.Initialize(Container);

                CultureInfoService.Init();
            
                var kickSessionService = Container.Resolve<KickSessionService>();
                // Int32.MinValue marks that no user is signed in, so kick sessions are synced only
                // when a user id is present.
                if(kickSessionService != null && Authentication.CurrentUserId != Int32.MinValue)
                    kickSessionService.SyncKickSessions();

                // The daily and reminder messages reach the local database only through this sync;
                // it is not awaited, so the first page never waits for the server.
                _ = Container.Resolve<DataSyncService>().SyncData();

                var watchAppService = Container.Resolve<IWatchAppService>();
                if(watchAppService != null)
                    watchAppService.InitializeSession();

                var notificationService = Container.Resolve<DeviceNotificationService>();
                if (notificationService != null)
                    notificationService.InitiliazeNotificationResponses();

                // Runs on the thread pool and is not awaited, so navigation below never waits for
                // image preloading.
                Task.Run(async () =>
                {
                    await PreloadImages();
                });

                Task.Run(() =>
                {
                    // CleanUpNotifications is async void, so this task ends at its first await;
                    // its errors are handled inside it.
                    CleanUpNotifications();
                });

                // First run and any run before the EULA is accepted go to language selection
                // without the master-detail shell. Absolute URIs reset the navigation stack in
                // both branches.
                if (!ApplicationStatus.EulaAccepted)
                {
                    await NavigationService.NavigateAsync("DraletoApp:///DraletoNavigationPage/LanguageSelectionPage");
                }
                else
                {
                     await NavigationService.NavigateAsync("DraletoApp:///DraletoMasterDetailPage/DraletoNavigationPage/LandingPage");
                }
            }
            catch (Exception e)
            {
                // Logs the message and rethrows. From an async void method, the exception surfaces
                // on the synchronization context rather than reaching a caller.
                System.Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// The cleanup is awaited before rescheduling starts, so the two steps never overlap.
        /// </summary>
        async void CleanUpNotifications()
        {
            try
            {
               await Container.Resolve<NotificationService>().CleanUpNotifications();
               // The device holds about a week of alarms, so each start sets the coming ones.
               NotificationService.RescheduleAllNotifications(Container.Resolve<DeviceNotificationService>(), Container.Resolve<Database.Repositories.RegisteredLocalNotificationRepository>());
            }
            catch (Exception e)
            {
               // Errors are only logged here, so a failed cleanup or reschedule does not stop
               // startup.
               System.Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Images are preloaded one after another. If one throws, the remaining images are skipped,
        /// and nothing in OnInitialized sees the exception.
        /// </summary>
        async Task PreloadImages()
        {
            await ImageService.Instance.LoadCompiledResource("howto1.png").PreloadAsync();
            await ImageService.Instance.LoadCompiledResource("howto2.png").PreloadAsync();
            await ImageService.Instance.LoadCompiledResource("howto3.png").PreloadAsync();
            await ImageService.Instance.LoadCompiledResource("howto4.png").PreloadAsync();
            await ImageService.Instance.LoadCompiledResource("howto5.png").PreloadAsync();
            // The kick frames are decoded downsampled to 600 by 600, while the other images
            // preload at full size.
            await ImageService.Instance.LoadCompiledResource("kick_0.png").DownSample(600, 600).PreloadAsync();
            await ImageService.Instance.LoadCompiledResource("kick_1.png").DownSample(600, 600).PreloadAsync();
            await ImageService.Instance.LoadCompiledResource("kick_2.png").DownSample(600, 600).PreloadAsync();
            await ImageService.Instance.LoadCompiledResource("kick_3.png").DownSample(600, 600).PreloadAsync();
            await ImageService.Instance.LoadCompiledResource("kick_4.png").DownSample(600, 600).PreloadAsync();
            await ImageService.Instance.LoadCompiledResource("kick_5.png").DownSample(600, 600).PreloadAsync();
            await ImageService.Instance.LoadCompiledResource("kick_6.png").DownSample(600, 600).PreloadAsync();
            await ImageService.Instance.LoadCompiledResource("kick_7.png").DownSample(600, 600).PreloadAsync();
            await ImageService.Instance.LoadCompiledResource("kick_8.png").DownSample(600, 600).PreloadAsync();
            await ImageService.Instance.LoadCompiledResource("kick_9.png").DownSample(600, 600).PreloadAsync();
            await ImageService.Instance.LoadCompiledResource("kick_10.png").DownSample(600, 600).PreloadAsync();
            await ImageService.Instance.LoadCompiledResource("kicks_filled.png").PreloadAsync();
            await ImageService.Instance.LoadCompiledResource("kicks_outlined.png").PreloadAsync();
            await ImageService.Instance.LoadCompiledResource("kicks_partial_.png").PreloadAsync();
        }
    }
}
