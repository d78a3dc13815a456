using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using DRALETO.DTO;
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Database.Objects;
using Newtonsoft.Json;
using Plugin.Settings;
using SQLite;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DRALETO.Mobile.Application
{
    /// <summary>
    /// The app's settings, kept on the device through Plugin.Settings. Lists are stored as JSON, so
    /// each read gives a fresh copy that callers change and assign back; a missing list reads as
    /// empty. Values marked as session values live only until the app closes.
    /// </summary>
    public static class Settings
    {
        private static T Get<T>(string key) where T : new()
            => JsonConvert.DeserializeObject<T>(CrossSettings.Current.GetValueOrDefault(key, string.Empty)) ?? new T();

        private static void Set<T>(string key, T value)
            => CrossSettings.Current.AddOrUpdateValue(key, JsonConvert.SerializeObject(value));

        /// <summary>
        /// Language code of the app's language, kept in step by CultureInfoService.
        /// </summary>
        public static string Language
        {
            get => CrossSettings.Current.GetValueOrDefault(nameof(Language), "en");
            set => CrossSettings.Current.AddOrUpdateValue(nameof(Language), value);
        }

        public static FlowDirection LayoutDirection
            => new CultureInfo(Language).TextInfo.IsRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;

        private static SQLiteAsyncConnection _dbConnection;

        /// <summary>
        /// One connection to the local database in the app data folder, shared by every repository.
        /// </summary>
        public static SQLiteAsyncConnection DbConnection
        {
            get => _dbConnection ?? (_dbConnection = new SQLiteAsyncConnection(Path.Combine(FileSystem.AppDataDirectory, "draleto.userdata.db"), true));
            set => _dbConnection = value;
        }

        public static int CurrentUserId => Authentication.CurrentUserId;

        public static class Authentication
        {
            /// <summary>
            /// int.MinValue while nobody is signed in.
            /// </summary>
            public static int CurrentUserId
            {
                get => CrossSettings.Current.GetValueOrDefault(nameof(CurrentUserId), int.MinValue);
                set => CrossSettings.Current.AddOrUpdateValue(nameof(CurrentUserId), value);
            }

            /// <summary>
            /// The UserTokenDto of the session as JSON, or empty when there is none.
            /// </summary>
            public static string Token
            {
                get => CrossSettings.Current.GetValueOrDefault(nameof(Token), string.Empty);
                set => CrossSettings.Current.AddOrUpdateValue(nameof(Token), value);
            }

            public static DateTime TokenExpirationDate
            {
                get => CrossSettings.Current.GetValueOrDefault(nameof(TokenExpirationDate), DateTime.MinValue);
                set => CrossSettings.Current.AddOrUpdateValue(nameof(TokenExpirationDate), value);
            }

            public static int DeclinedLoginCount
            {
                get => CrossSettings.Current.GetValueOrDefault(nameof(DeclinedLoginCount), 0);
                set => CrossSettings.Current.AddOrUpdateValue(nameof(DeclinedLoginCount), value);
            }

            /// <summary>
            /// Session value.
            /// </summary>
            public static bool HasRefreshedTokenThisSession { get; set; }

            /// <summary>
            /// Session value.
            /// </summary>
            public static int TokenSyncRecheckCount { get; set; }
        }

        public static class KickData
        {
            public static IList<PregnancyStatsDto> ActivePregnancies
            {
                get => Get<List<PregnancyStatsDto>>(nameof(ActivePregnancies));
                set => Set(nameof(ActivePregnancies), value);
            }

            /// <summary>
            /// The recent sessions of the signed-in user, plus those counted with no pregnancy.
            /// </summary>
            public static IList<KickSessionDto> RecentKickSessions
            {
                get => Get<List<KickSessionDto>>(nameof(RecentKickSessions));
                set => Set(nameof(RecentKickSessions), value);
            }

            /// <summary>
            /// The session being counted, kept until it is finalized or discarded; null when there
            /// is none.
            /// </summary>
            public static KickSessionDto CurrentKickSession
            {
                get => JsonConvert.DeserializeObject<KickSessionDto>(CrossSettings.Current.GetValueOrDefault(nameof(CurrentKickSession), string.Empty));
                set => Set(nameof(CurrentKickSession), value);
            }
        }

        public static class ApplicationStatus
        {
            public static bool EulaAccepted
            {
                get => CrossSettings.Current.GetValueOrDefault(nameof(EulaAccepted), false);
                set => CrossSettings.Current.AddOrUpdateValue(nameof(EulaAccepted), value);
            }

            public static bool HasAskedAboutReminders
            {
                get => CrossSettings.Current.GetValueOrDefault(nameof(HasAskedAboutReminders), false);
                set => CrossSettings.Current.AddOrUpdateValue(nameof(HasAskedAboutReminders), value);
            }

            public static bool HasGivenReview
            {
                get => CrossSettings.Current.GetValueOrDefault(nameof(HasGivenReview), false);
                set => CrossSettings.Current.AddOrUpdateValue(nameof(HasGivenReview), value);
            }

            public static bool HowToShown
            {
                get => CrossSettings.Current.GetValueOrDefault(nameof(HowToShown), false);
                set => CrossSettings.Current.AddOrUpdateValue(nameof(HowToShown), value);
            }

            public static DateTime LastReviewPromptDate
            {
                get => CrossSettings.Current.GetValueOrDefault(nameof(LastReviewPromptDate), DateTime.MinValue);
                set => CrossSettings.Current.AddOrUpdateValue(nameof(LastReviewPromptDate), value);
            }

            /// <summary>
            /// Session value.
            /// </summary>
            public static bool ShowedFinishPregnancyMessage { get; set; }
        }

        public static class AppVersion
        {
            /// <summary>
            /// Session value.
            /// </summary>
            public static bool CheckedSupported { get; set; }

            /// <summary>
            /// Build seen for each app version.
            /// </summary>
            public static Dictionary<string, string> BuildHistory
            {
                get => Get<Dictionary<string, string>>(nameof(BuildHistory));
                set => Set(nameof(BuildHistory), value);
            }
        }

        public static class Notifications
        {
            public static IList<RegisteredLocalNotification> RegisteredLocalNotifications
            {
                get => Get<List<RegisteredLocalNotification>>(nameof(RegisteredLocalNotifications));
                set => Set(nameof(RegisteredLocalNotifications), value);
            }
        }

        public static class Sync
        {
            /// <summary>
            /// Set by every local database write.
            /// </summary>
            public static bool DataIsDirty
            {
                get => CrossSettings.Current.GetValueOrDefault(nameof(DataIsDirty), false);
                set => CrossSettings.Current.AddOrUpdateValue(nameof(DataIsDirty), value);
            }
        }

        public static class Devloper
        {
            public static bool DevOptionsEnabled
            {
                get => CrossSettings.Current.GetValueOrDefault(nameof(DevOptionsEnabled), false);
                set => CrossSettings.Current.AddOrUpdateValue(nameof(DevOptionsEnabled), value);
            }
        }
    }
}
