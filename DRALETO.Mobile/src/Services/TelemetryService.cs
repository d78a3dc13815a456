/*
 * Sends telemetry through App Center and the application's own event reporter. Tracking can be
 * switched on or off through Analytics. Handled exceptions go to Crashes with the current user id
 * added to their metadata. The named methods each report one fixed event type through
 * Application.TelemetryReporting.
 */
using DRALETO.Mobile.Telemetry;
using DRALETO.Mobile.Telemetry.EventModels;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;

namespace DRALETO.Mobile.Services
{
    public class TelemetryService
    {
        private readonly SettingsService _settingsService;

        public TelemetryService(SettingsService settingsService)
        {
            _settingsService = settingsService;
        }

        public void EnableTrackiing()
        {
            // SetEnabledAsync is not awaited, so the method returns before the change is applied.
            Analytics.SetEnabledAsync(true);
        }

        public void DisableTracking()
        {
            Analytics.SetEnabledAsync(false);
        }

        public void ReportHandledException(Exception e, IDictionary<string, string> metaData = null, ErrorAttachmentLog[] attachments = null)
        {
            try
            {
                // A null dictionary is replaced with an empty one so the user id can always be
                // added.
                metaData = metaData ?? new Dictionary<string, string>();
                // Add throws if the caller's dictionary already has a UserId key or cannot be
                // changed; the catch then reports that exception instead and returns without
                // reporting the original one.
                metaData.Add("UserId", Application.Settings.Authentication.CurrentUserId.ToString());
            }
            catch(Exception exception)
            {
                Console.WriteLine(exception.Message);
                Microsoft.AppCenter.Crashes.Crashes.TrackError(exception);
                return;
            }

            // A null or empty attachments array is sent as a new empty array, so TrackError always
            // receives a non-null array.
            if (attachments == null || attachments.Length < 1)
            {
                Crashes.TrackError(e, metaData, new ErrorAttachmentLog[0]);
            }
            else
            {
                Crashes.TrackError(e, metaData, attachments);
            }
        }

        public void ConnectedWithFacebook()
        {
            Application.TelemetryReporting.ReportEvent(new ConnectedWithFacebookEvent());
        }

        public void ConnectedWithTwitter()
        {
            Application.TelemetryReporting.ReportEvent(new ConnectedWithTwitterEvent());
        }

        internal void LaunchedFromNotification()
        {
            Application.TelemetryReporting.ReportEvent(new LaunchedFromNotificationEvent());
        }

        /// <summary>
        /// Report the Refresh token API error
        /// </summary>
        internal void TokenRefreshError()
        {
            Application.TelemetryReporting.ReportEvent(new TokenRefreshErrorEvent());
        }

        internal void LanguageChangeFromPerferences()
        {
            Application.TelemetryReporting.ReportEvent(new LanguageChangeFromPerferencesEvent());
        }
    }
}
