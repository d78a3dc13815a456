/*
 * Drives a developer diagnostics page. On initialization it fills fixed text for the environment,
 * every device-info property (read by reflection) and the user. It also starts loading local and
 * registered notifications on a background task, and starts a three-second timer that refreshes
 * sync status and memory figures. The timer's first tick comes three seconds after
 * InitializeAsync; it keeps running while OnNavigatedTo has set IsDisplaying and stops on the
 * first tick after OnNavigatedFrom clears it. Commands hand work to DevOptionsService. Token
 * validation and refresh also stamp the static token-sync start and end times that the timer
 * reads.
 */
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Config;
using DRALETO.Mobile.Database.Objects;
using DRALETO.Mobile.Services;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Plugin.DeviceInfo;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DRALETO.Mobile.ViewModels
{
    public class DevOptionsPageViewModel : DraletoPageViewModel, IInitializeAsync, INavigationAware
    {
        /// <summary>
        /// Runs every command and the notification loading; the timer reads its static Sync_ and
        /// Token_ members rather than this instance.
        /// </summary>
        private readonly DevOptionsService _devOptionsService;
        private readonly AppStoreService _appService;

        #region Bindable Strings

        /// <summary>
        /// Returned by OnTimerTick to keep or stop the Device timer; starts false, so a tick that
        /// comes before OnNavigatedTo stops the timer.
        /// </summary>
        private bool IsDisplaying = false;
        private string _environmentText;
        private string _deviceInfo;
        private string _userInfo;
        private string _dataSyncText;
        private string _tokenSyncText;
        private string _memoryUsage;
        private string _processMemoryUsage;
        /// <summary>
        /// One row per local notification, built by RenderNotifications and sorted by notification
        /// time.
        /// </summary>
        private IList<FaqQuestionViewModel> _notifications;
        /// <summary>
        /// Written by the background load task and read on the main thread by RenderNotifications,
        /// which is only queued after that task's loads end.
        /// </summary>
        private IList<Database.Objects.LocalNotification> localNotifications;
        /// <summary>
        /// Matched to local notifications through LocalNotificationId, giving the per-weekday
        /// registration counts.
        /// </summary>
        private IList<Database.Objects.RegisteredLocalNotification> registeredNotifications;

        public string EnvironmentText
        {
            get { return _environmentText; }
            set { SetProperty(ref _environmentText, value); }
        }

        public string DeviceInfo
        {
            get { return _deviceInfo; }
            set { SetProperty(ref _deviceInfo, value); }
        }

        public string UserInfo
        {
            get { return _userInfo; }
            set { SetProperty(ref _userInfo, value); }
        }

        public string DataSyncText
        {
            get { return _dataSyncText; }
            set { SetProperty(ref _dataSyncText, value); }
        }

        public string TokenSyncText
        {
            get { return _tokenSyncText; }
            set { SetProperty(ref _tokenSyncText, value); }
        }

        public string MemoryUsage
        {
            get { return _memoryUsage; }
            set { SetProperty(ref _memoryUsage, value); }
        }

        public string ProcessMemoryUsage
        {
            get { return _processMemoryUsage; }
            set { SetProperty(ref _processMemoryUsage, value); }
        }

        /// <summary>
        /// Each row reuses FaqQuestionViewModel: QuestionText holds the notification time and
        /// AnswerText the details.
        /// </summary>
        public IList<FaqQuestionViewModel> Notifications
        {
            get { return _notifications; }
            set { SetProperty(ref _notifications, value); }
        }

        #endregion

        #region Commands


        /// <summary>
        /// Each command getter builds a new DelegateCommand on every read, with no CanExecute
        /// check, so every command is always enabled.
        /// </summary>
        public DelegateCommand DisableDevOptionsCommand
        {
            get { return new DelegateCommand(DisableDevOptions); }
        }

        public DelegateCommand ClearDataCommand
        {
            get { return new DelegateCommand(ClearData); }
        }

        public DelegateCommand CreateLocalNotificationCommand
        {
            get { return new DelegateCommand(CreateLocalNotification); }
        }

        public DelegateCommand ValidateTokenCommand
        {
            get { return new DelegateCommand(ValidateToken); }
        }

        public DelegateCommand RefreshTokenCommand
        {
            get { return new DelegateCommand(RefreshToken); }
        }

        public DelegateCommand ViewAppCrashCommand
        {
            get { return new DelegateCommand(ViewAppCrash); }
        }

        #endregion

        public DevOptionsPageViewModel(INavigationService navigationService, IDialogService dialogService, AuthService authService, TranslationService translationService, AppStoreService appService, DevOptionsService devOptionsService, PregnancyService pregnancyService) : base(navigationService, dialogService, authService, translationService, pregnancyService)
        {
            _devOptionsService = devOptionsService;

            _appService = appService;
        }

        public async Task InitializeAsync(INavigationParameters parameters)
        {
            var currentConfiguration = Configuration.CurrentConfiguration;

            // One item per line: package name, app version with the build number in parentheses,
            // build type, then the base API URL.
            EnvironmentText = $"Package Name: {AppInfo.PackageName}{Environment.NewLine}" +
                              $"App Version: {CrossDeviceInfo.Current.AppVersion} ({CrossDeviceInfo.Current.AppBuild}){Environment.NewLine}" +
                              $"Build Type: {currentConfiguration.BuildType}{Environment.NewLine}" +
                              $"API Url: {currentConfiguration.BaseApiUrl}";

            // Get device info

            var properties = CrossDeviceInfo.Current.GetType().GetProperties().ToList();

            // Select is lazy, so the property values are read only when string.Join enumerates
            // them on the next step.
            IEnumerable<string> deviceInfoLines = properties.Select(property => $"{property.Name}: {property.GetValue(CrossDeviceInfo.Current)}");

            DeviceInfo = string.Join(Environment.NewLine, deviceInfoLines);

            // Get user info

            UserInfo = $"User Id: {Settings.Authentication.CurrentUserId}{Environment.NewLine}" +
                       $"Language: {Settings.Language}{Environment.NewLine}" +
                       $"Token: {JsonConvert.DeserializeObject<UserTokenDto>(Settings.Authentication.Token)?.Token}";

            // Get Data Sync Info

            DataSyncText = "Checking...";
            // Placeholders only; the direct OnTimerTick call at the end of this method overwrites
            // both before it returns.
            TokenSyncText = "Checking...";

            // Get memory usage

            if (Debugger.IsAttached)
            {
                // This banner is the only console output at start; OnTimerTick repeats the same
                // debugger check before echoing memory figures on each tick.
                System.Console.WriteLine("** Debug memory logging has been enabled **");
            }

            // This is not awaited, so InitializeAsync returns before the lists load. Notifications
            // is then set on the main thread, and a list that failed to load shows the error entry.
            Task.Run(async () =>
            {
                try
                {
                    // The loads run one after the other; if the first throws, the second is never
                    // attempted and registeredNotifications keeps its old value.
                    localNotifications = await _devOptionsService.GetLocalNotifications();

                    registeredNotifications = await _devOptionsService.GetRegisteredNotifications();
                }
                finally
                {
                    // The finally block queues rendering even when a load failed. The bindable
                    // Notifications property is then set on the main thread.
                    Device.BeginInvokeOnMainThread(RenderNotifications);
                }
            });

            // Device.StartTimer calls OnTimerTick every three seconds for as long as it returns
            // true.
            Device.StartTimer(TimeSpan.FromSeconds(3), OnTimerTick);

            // An immediate tick, so the sync and memory text shows without waiting three seconds;
            // its return value is ignored here.
            OnTimerTick();
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            IsDisplaying = true;
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            IsDisplaying = false;
        }

        /// <summary>
        /// Three separate try blocks, so an exception in the data sync, token sync or memory
        /// section replaces only that section's text and the others still update.
        /// </summary>
        private bool OnTimerTick()
        {
            try
            {
                // Durations show TotalSeconds with its fraction, so a 1500 ms sync reads "1.5
                // Seconds".
                DataSyncText = $"Last Sync Time: {DevOptionsService.Sync_SyncEndTimeUtc}{Environment.NewLine}" +
                                $"Last Sync Duration: {DevOptionsService.Sync_Duration.TotalSeconds} Seconds{Environment.NewLine}" +
                                $"Sync Result: {DevOptionsService.Sync_LastSyncMessage}{Environment.NewLine}" +
                                $"Last Sync Type: {DevOptionsService.Sync_Status}";
            }
            catch (Exception e)
            {
                DataSyncText = $"Exception in data sync process: {Environment.NewLine}{e.Message}";
            }

            try
            {
                // Syncs remaining comes from the stored settings, not from DevOptionsService.
                TokenSyncText = $"Last Sync Time: {DevOptionsService.Token_SyncEndTimeUtc}{Environment.NewLine}" +
                                $"Last Sync Duration: {DevOptionsService.Token_Duration.TotalSeconds} Seconds{Environment.NewLine}" +
                                $"Status: {DevOptionsService.Token_Status}{Environment.NewLine}" +
                                $"Syncs remaining: {Settings.Authentication.TokenSyncRecheckCount}{Environment.NewLine}" +
                                $"Sync Messages: {DevOptionsService.Token_SyncErrorMessage}";
            }
            catch (Exception e)
            {
                TokenSyncText = $"Exception in token sync process: {Environment.NewLine}{e.Message}";
            }

            try
            {
                // Get current memory usage
                var totalDevMemoryUsage = GC.GetTotalMemory(false) / 1024;
                var currentProcess = Process.GetCurrentProcess();

                // The total above is managed-heap bytes from GC.GetTotalMemory(false), which does
                // not force a collection. Integer division truncates, so 2,500,000 bytes shows as
                // "2,441 KB"; N0 adds group separators for the current culture.
                MemoryUsage = $"{totalDevMemoryUsage:N0} KB";

                // Each process figure is bytes divided by 1024 the same way, read from the Process
                // object fetched on this tick.
                ProcessMemoryUsage = $"Working Set: {currentProcess.WorkingSet64 / 1024:N0} KB{Environment.NewLine}" +
                                     $"Private Memory: {currentProcess.PrivateMemorySize64 / 1024:N0} KB{Environment.NewLine}" +
                                     $"Virtual Memory: {currentProcess.VirtualMemorySize64 / 1024:N0} KB{Environment.NewLine}" +
                                     $"Paged Memory: {currentProcess.PagedMemorySize64 / 1024:N0} KB{Environment.NewLine}" +
                                     $"Non-Paged Memory: {currentProcess.NonpagedSystemMemorySize64 / 1024:N0} KB";
                // A new Process object is fetched and released on every tick.
                currentProcess.Dispose();

                // The console echo happens only while a debugger is attached.
                if (Debugger.IsAttached)
                {
                    Console.WriteLine("** Memory Usage **");
                    Console.WriteLine(MemoryUsage);
                    Console.WriteLine(ProcessMemoryUsage);
                }
            }
            catch (Exception e)
            {
                // On failure the managed-heap text is blanked and the error goes into the process
                // field.
                MemoryUsage = "";
                ProcessMemoryUsage = $"Exception in memory retrieval: {Environment.NewLine}{e.Message}";
            }

            // The refresh stops once the page is left.
            return IsDisplaying;
        }

        /// <summary>
        /// Runs on the main thread once the load task ends. Any exception, including a list left
        /// null by a failed load, lands in the catch and becomes the single error row.
        /// </summary>
        private void RenderNotifications()
        {
            try
            {
                Notifications = localNotifications.Select(x =>
                {
                    // Materialized with ToList because the registrations are counted eight times
                    // below.
                    var currentNotifications = registeredNotifications.Where(y => y.LocalNotificationId == x.Id).ToList();

                    // Unset days become null and are filtered out, so Monday and Friday give "Mon,
                    // Fri". The list is shown only when IsReoccuring is true.
                    var repeatDays = new List<string>
                {
                    x.Sunday ? "Sun" : null,
                    x.Monday ? "Mon" : null,
                    x.Tuesday ? "Tue" : null,
                    x.Wednesday ? "Wed" : null,
                    x.Thursday ? "Thu" : null,
                    x.Friday ? "Fri" : null,
                    x.Saturday ? "Sat" : null
                }.Where(y => y != null).ToList();

                    // AnswerText holds the recurrence flag, the repeat days when recurring, and,
                    // only when registrations exist, their total and a count per weekday of
                    // DateAndTime. For example, two Monday registrations show a count of 2,
                    // "Monday: 2" and 0 for the other days.
                    return new FaqQuestionViewModel()
                    {
                        QuestionText = $"{x.NotificationTime}",
                        AnswerText = $"IsReoccuring: {x.IsReoccuring}" + (x.IsReoccuring ? Environment.NewLine + "Repeat Days: " + string.Join(", ", repeatDays) : "") +

                                    (currentNotifications.Count > 0 ? Environment.NewLine +
                                                                        $"Reg Notification Count: {currentNotifications.Count}" + Environment.NewLine +
                                                                        $"  Sunday: {currentNotifications.Count(y => y.DateAndTime.DayOfWeek == DayOfWeek.Sunday)}" + Environment.NewLine +
                                                                        $"  Monday: {currentNotifications.Count(y => y.DateAndTime.DayOfWeek == DayOfWeek.Monday)}" + Environment.NewLine +
                                                                        $"  Tuesday: {currentNotifications.Count(y => y.DateAndTime.DayOfWeek == DayOfWeek.Tuesday)}" + Environment.NewLine +
                                                                        $"  Wednesday: {currentNotifications.Count(y => y.DateAndTime.DayOfWeek == DayOfWeek.Wednesday)}" + Environment.NewLine +
                                                                        $"  Thursday: {currentNotifications.Count(y => y.DateAndTime.DayOfWeek == DayOfWeek.Thursday)}" + Environment.NewLine +
                                                                        $"  Friday: {currentNotifications.Count(y => y.DateAndTime.DayOfWeek == DayOfWeek.Friday)}" + Environment.NewLine +
                                                                        $"  Saturday: {currentNotifications.Count(y => y.DateAndTime.DayOfWeek == DayOfWeek.Saturday)}"
                                                                     : ""),
                        OrderNumber = (int)(x.NotificationTime.Ticks / TimeSpan.TicksPerMinute) // Minutes since year 1, so the list runs in
                                                                                                // order of time
                    };
                }).OrderBy(x => x.OrderNumber).ToList();
            }
            catch (Exception e)
            {
                // The whole list is replaced by one row that puts the exception message in
                // QuestionText and the fixed label in AnswerText.
                Notifications = new List<FaqQuestionViewModel>()
                {
                    new FaqQuestionViewModel()
                    {
                        AnswerText = $"Exception in notification process: ",
                        QuestionText = $"{e.Message}",
                        OrderNumber = 1
                    }
                };
            }
        }

        /// <summary>
        /// Dev options are disabled at once. Navigation to the landing page waits for the message
        /// dialog's finished action, which runs when the dialog is closed. The absolute URI
        /// replaces the navigation stack.
        /// </summary>
        public void DisableDevOptions()
        {
            _devOptionsService.DisableDevOptions();

            // An async lambda assigned to Action runs as async void, so the dialog does not wait
            // for the navigation.
            Action action = async () =>
            {
                // Return to landing page
                await _navigationService.NavigateAsync("DraletoApp:///DraletoMasterDetailPage/DraletoNavigationPage/LandingPage");
            };

            ShowMessage("Disable Dev Options", "Dev options have been disabled. You will now be redirected back to the home page", "Goodbye", action);
        }

        /// <summary>
        /// Data is cleared only if the user picks "Yes"; no negative action is passed, so "No" just
        /// closes the prompt.
        /// </summary>
        public void ClearData()
        {
            Action action = () =>
            {
                _devOptionsService.ClearAllData();
            };

            ShowPrompt("Clear Data", "Are you sure you want clear all data?", "Yes", "No", action);
        }

        public void TriggerAppCrash()
        {
            ShowMessage("Whoops!", "Cannot crash in Release mode, sorry!");
        }

        /// <summary>
        /// App Center returns the crash report from the previous session, or null when there was
        /// none; the stack trace is shown, or else the fallback text.
        /// </summary>
        public async void ViewAppCrash()
        {
            var crash = await Crashes.GetLastSessionCrashReportAsync();
            string errorMessage = crash?.StackTrace ?? "Sorry, no crash to load. This service can only load an error if it was during the last session.";

            ShowMessage("Oh Boy!", errorMessage);
        }

        /// <summary>
        /// Shows the loading layout while the service call runs and stamps the token-sync start and
        /// end times that the timer's token section displays.
        /// </summary>
        public async void ValidateToken()
        {
            CurrentState = LayoutState.Loading;

            DevOptionsService.Token_SyncStartTimeUtc = DateTime.UtcNow;

            var result = await _devOptionsService.ValidateToken();

            DevOptionsService.Token_SyncEndTimeUtc = DateTime.UtcNow;

            CurrentState = LayoutState.None;

            ShowMessage("Oh Boy!", result.Message);
        }

        public async void RefreshToken()
        {
            CurrentState = LayoutState.Loading;

            DevOptionsService.Token_SyncStartTimeUtc = DateTime.UtcNow;

            var result = await _devOptionsService.RefreshToken();

            DevOptionsService.Token_SyncEndTimeUtc = DateTime.UtcNow;

            CurrentState = LayoutState.None;

            // When Data or its Token is null, nothing follows the line break.
            string displayMessage = result.Message + Environment.NewLine + result?.Data?.Token;

            ShowMessage("Oh Boy!", displayMessage);
        }

        public async void CreateLocalNotification()
        {
            // Nothing here is awaited, so the method completes right after the service call.
            _devOptionsService.ShowTestNotification();
        }
    }
}
