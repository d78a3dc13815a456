/*
 * Fills the Prism container at app start with every navigable page, every dialog and the shared
 * services, repositories and API call classes. Instances are built only when first resolved, with
 * constructor parameters filled from these same registrations, so the order of the lines below
 * does not matter for injection.
 */
using DRALETO.Mobile.Api;
using DRALETO.Mobile.Database.Repositories;
using DRALETO.Mobile.Services;
using DRALETO.Mobile.Utilities;
using DRALETO.Mobile.Views;
using Prism.Ioc;

namespace DRALETO.Mobile
{
    public partial class DraletoApp
    {
        /// <summary>
        /// Pages and dialogs by name; services, repositories and API calls as singletons, since they
        /// hold events, caches and tables shared by the whole app. The platform initializer adds the
        /// device services.
        /// </summary>
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Stored before the registrations, so AppContainer is the same container that will
            // build every type registered below.
            AppContainer = containerRegistry.GetContainer();

            // With no view model given, Prism registers each page under its type name as the
            // navigation key and finds its view model by naming convention, so renaming a page
            // class changes the key used to navigate to it.
            containerRegistry.RegisterForNavigation<DraletoNavigationPage>();
            containerRegistry.RegisterForNavigation<DraletoMasterDetailPage>();
            containerRegistry.RegisterForNavigation<AboutPage>();
            containerRegistry.RegisterForNavigation<AccountPage>();
            containerRegistry.RegisterForNavigation<AuthenticationLandingPage>();
            containerRegistry.RegisterForNavigation<BabySaveStoryListPage>();
            containerRegistry.RegisterForNavigation<BabySaveStoryPage>();
            containerRegistry.RegisterForNavigation<ChangePasswordPage>();
            containerRegistry.RegisterForNavigation<ContactInfoPage>();
            containerRegistry.RegisterForNavigation<CountPage>();
            containerRegistry.RegisterForNavigation<CountResultsPage>();
            containerRegistry.RegisterForNavigation<CreateAccountPage>();
            containerRegistry.RegisterForNavigation<DevOptionsPage>();
            containerRegistry.RegisterForNavigation<EditPregnancyPage>();
            containerRegistry.RegisterForNavigation<EditReminderPage>();
            containerRegistry.RegisterForNavigation<EulaPage>();
            containerRegistry.RegisterForNavigation<FaqPage>();
            containerRegistry.RegisterForNavigation<FeedbackPage>();
            containerRegistry.RegisterForNavigation<FinalizeKickSessionPage>();
            containerRegistry.RegisterForNavigation<HowToPage>();
            containerRegistry.RegisterForNavigation<KickSessionBreakdownPage>();
            containerRegistry.RegisterForNavigation<KickSessionListPage>();
            containerRegistry.RegisterForNavigation<LandingPage>();
            containerRegistry.RegisterForNavigation<LanguageSelectionPage>();
            // Though named as a dialog, this page, like PreviousKickSessionDialog, is registered
            // for navigation, so it is opened by navigating and not through the dialog service.
            containerRegistry.RegisterForNavigation<MovementStrengthDialogPage>();
            containerRegistry.RegisterForNavigation<NumberOfBabiesPage>();
            containerRegistry.RegisterForNavigation<PartnerListPage>();
            containerRegistry.RegisterForNavigation<PreferencesPage>();
            containerRegistry.RegisterForNavigation<PregnancyInfoPage>();
            containerRegistry.RegisterForNavigation<PregnancyKickSessionHistoryPage>();
            containerRegistry.RegisterForNavigation<PregnancyListPage>();
            containerRegistry.RegisterForNavigation<PreviousKickSessionDialog>();
            containerRegistry.RegisterForNavigation<ReminderListPage>();
            containerRegistry.RegisterForNavigation<ResourceListPage>();
            containerRegistry.RegisterForNavigation<RetiredAppPage>();
            containerRegistry.RegisterForNavigation<SignInPage>();
            containerRegistry.RegisterForNavigation<SurveyFinishedPage>();
            containerRegistry.RegisterForNavigation<SurveyLandingPage>();
            containerRegistry.RegisterForNavigation<SurveyQuestionPage>();
            containerRegistry.RegisterForNavigation<VideoCategoryTypeListPage>();
            containerRegistry.RegisterForNavigation<VideoListPage>();

            // Dialog pages are keyed by type name and opened through Prism's dialog service rather
            // than by navigation.
            containerRegistry.RegisterDialog<DailyMessagePage>();
            containerRegistry.RegisterDialog<ImageDialogPage>();
            containerRegistry.RegisterDialog<MessageDialogPage>();
            containerRegistry.RegisterDialog<PromptDialogPage>();
            containerRegistry.RegisterDialog<SelectPregnancyPage>();
            containerRegistry.RegisterDialog<UpdateAvailableDialogPage>();

            // A singleton is built once, on its first resolve, and that same instance is handed to
            // every class that asks for it afterwards.
            containerRegistry.RegisterSingleton<AuthService>();
            containerRegistry.RegisterSingleton<BabySaveService>();
            containerRegistry.RegisterSingleton<CultureInfoService>();
            // Being a singleton matters here: DataSyncService guards its runs with one semaphore,
            // and CultureInfoService and any other holder get this same instance, so runs started
            // from different places wait for each other.
            containerRegistry.RegisterSingleton<DataSyncService>();
            // DataSyncService writes its sync board through static DevOptionsService members,
            // which need no instance from here.
            containerRegistry.RegisterSingleton<DevOptionsService>();
            containerRegistry.RegisterSingleton<EthnicityService>();
            containerRegistry.RegisterSingleton<FileService>();
            containerRegistry.RegisterSingleton<KickSessionService>();
            containerRegistry.RegisterSingleton<NotificationService>();
            containerRegistry.RegisterSingleton<OnboardingQuestionService>();
            containerRegistry.RegisterSingleton<PartnerService>();
            containerRegistry.RegisterSingleton<PreferencesService>();
            containerRegistry.RegisterSingleton<PregnancyService>();
            containerRegistry.RegisterSingleton<RaceService>();
            containerRegistry.RegisterSingleton<ResourceService>();
            containerRegistry.RegisterSingleton<SettingsService>();
            containerRegistry.RegisterSingleton<SocialService>();
            containerRegistry.RegisterSingleton<SurveyTemplateService>();
            // DataSyncService reports the errors it catches during a sync through this service.
            containerRegistry.RegisterSingleton<TelemetryService>();
            containerRegistry.RegisterSingleton<TranslationService>();
            containerRegistry.RegisterSingleton<UserService>();
            containerRegistry.RegisterSingleton<VersioningService>();
            containerRegistry.RegisterSingleton<VersionTrackingService>();
            containerRegistry.RegisterSingleton<VideoService>();
            containerRegistry.RegisterSingleton<WebsiteService>();
            // Registered with the services, although it is a utility class.
            containerRegistry.RegisterSingleton<CsvUtility>();

            // The repositories DataSyncService reads from and writes to are among these, so it
            // shares their instances with the rest of the app.
            containerRegistry.RegisterSingleton<DailyMessageRepository>();
            containerRegistry.RegisterSingleton<LocalNotificationRepository>();
            containerRegistry.RegisterSingleton<RegisteredLocalNotificationRepository>();
            containerRegistry.RegisterSingleton<ReminderMessageRepository>();
            containerRegistry.RegisterSingleton<UserDailyMessageHistoryRepository>();
            containerRegistry.RegisterSingleton<UserProfileRepository>();

            // API call classes; SyncApiCalls, for one, supplies the messages, histories and
            // profile that DataSyncService stores.
            containerRegistry.RegisterSingleton<AppVersionApiCalls>();
            containerRegistry.RegisterSingleton<AuthApiCalls>();
            containerRegistry.RegisterSingleton<BabySavesApiCalls>();
            containerRegistry.RegisterSingleton<KickSessionApiCalls>();
            containerRegistry.RegisterSingleton<OnboardingQuestionsApiCalls>();
            containerRegistry.RegisterSingleton<PartnerApiCalls>();
            containerRegistry.RegisterSingleton<PregnancyApiCalls>();
            containerRegistry.RegisterSingleton<PublicApiCalls>();
            containerRegistry.RegisterSingleton<ResourceApiCalls>();
            containerRegistry.RegisterSingleton<SocialShareApiCalls>();
            containerRegistry.RegisterSingleton<SurveyApiCalls>();
            containerRegistry.RegisterSingleton<SyncApiCalls>();
            containerRegistry.RegisterSingleton<UserApiCalls>();
            containerRegistry.RegisterSingleton<VideoApiCalls>();
        }
    }
}
