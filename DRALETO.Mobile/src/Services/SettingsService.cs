/*
 * Wraps Application.Settings flags for developer options, the finish-pregnancy prompt and the
 * reminders prompt, and reads the app version and build from the device info plugin. The prompt
 * setters only ever set their flags to true. Developer options can also be switched off directly;
 * the other flags return to false only through ResetAll.
 */
using Plugin.DeviceInfo;
using System;

namespace DRALETO.Mobile.Services
{
    public class SettingsService
    {
        public void EnableDevOptions()
        {
            Application.Settings.Devloper.DevOptionsEnabled = true;
        }

        public bool IsDevOptionsEnabled()
        {
            return Application.Settings.Devloper.DevOptionsEnabled;
        }

        public void DisableDevOptions()
        {
            Application.Settings.Devloper.DevOptionsEnabled = false;
        }

        public bool GetHasShownFinishPregnancyPrompt()
        {
            return Application.Settings.ApplicationStatus.ShowedFinishPregnancyMessage;
        }

        public void SetHasShownFinishPregnancyPrompt()
        {
            Application.Settings.ApplicationStatus.ShowedFinishPregnancyMessage = true;
        }

        public string GetAppVersion()
        {
            // Version and build come from CrossDeviceInfo at call time and are not stored in
            // settings.
            return CrossDeviceInfo.Current.AppVersion;
        }

        public string GetAppBuild()
        {
            return CrossDeviceInfo.Current.AppBuild;
        }

        /// <summary>
        /// Determines if the application has asked about reminders
        /// </summary>
        public bool GetHasAskedAboutReminders()
        {
            return Application.Settings.ApplicationStatus.HasAskedAboutReminders;
        }

        /// <summary>
        /// Sets the application has asked about reminders
        /// </summary>
        public void SetHasAskedAboutReminders()
        {
            Application.Settings.ApplicationStatus.HasAskedAboutReminders = true;
        }

        /// <summary>
        /// Resets all settings
        /// </summary>
        public void ResetAll()
        {
            // The signed-in user id is reset to int.MinValue rather than 0, and the declined login
            // count goes back to zero.
            Application.Settings.Authentication.CurrentUserId = int.MinValue;
            Application.Settings.Authentication.DeclinedLoginCount = 0;

            Application.Settings.Devloper.DevOptionsEnabled = false;

            Application.Settings.ApplicationStatus.EulaAccepted = false;
            Application.Settings.ApplicationStatus.HasAskedAboutReminders = false;
            Application.Settings.ApplicationStatus.HasGivenReview = false;
            Application.Settings.ApplicationStatus.HowToShown = false;
            // The last review prompt date goes back to DateTime.MinValue, earlier than any real
            // prompt time.
            Application.Settings.ApplicationStatus.LastReviewPromptDate = DateTime.MinValue;
            // Only the authentication, developer and application status values listed here are
            // reset; Language and KickData are left unchanged.
            Application.Settings.ApplicationStatus.ShowedFinishPregnancyMessage = false;
        }
    }
}
