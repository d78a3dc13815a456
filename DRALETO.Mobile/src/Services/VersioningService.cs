/*
 * Answers two version questions before the app starts: whether the server recommends or requires
 * an upgrade, and whether this is the first launch of the current version and build.
 * CheckSupported sends device and app details to the server at most once while the
 * CheckedSupported setting stays true. CheckFirstLoadOfVersion keeps a version-to-build dictionary
 * in settings. GetUpdateDialog returns the page name from the nested UpdateDialogs entry.
 */
using DRALETO.DTO;
using DRALETO.Mobile.Api;
using Plugin.DeviceInfo;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace DRALETO.Mobile.Services
{
    public class VersioningService
    {
        private readonly AppVersionApiCalls _appVersionApiCalls;

        public VersioningService(AppVersionApiCalls appVersionApiCalls)
        {
            _appVersionApiCalls = appVersionApiCalls;
        }

        /// <summary>
        /// Before paging into the app, see if we need to recommend or require upgrade
        /// Returns (1) Supported, (2) Recommended and (3) Required
        /// </summary>
        public async Task<int> CheckSupported()
        {
            // Once the flag is set, every later call skips the server and returns 1.
            if (!Application.Settings.AppVersion.CheckedSupported)
            {
                AppVersionRequestDto request = new AppVersionRequestDto()
                {
                    DeviceId = CrossDeviceInfo.Current.Id,
                    UserId = Application.Settings.Authentication.CurrentUserId,
                    Company = DeviceInfo.Manufacturer,
                    Model = DeviceInfo.Name,
                    OperatingSystemId = GetOperatingSystem(DeviceInfo.Platform),
                    OperatingSystemVersion = DeviceInfo.VersionString,
                    VersionNumber = AppInfo.VersionString,
                    BuildNumber = AppInfo.BuildString
                };

                // we care about the last 3 digits and not the rest ... 1.0.016 ... we want only 016
                if (request.BuildNumber.Length > 3) request.BuildNumber = request.BuildNumber.Substring(request.BuildNumber.Length - 3);

                var result = await _appVersionApiCalls.CheckAppVersion(request);

                // The flag is set before success is checked, so a failed call is not retried and
                // falls through to return 1.
                Application.Settings.AppVersion.CheckedSupported = true;

                if (result.WasSuccessful)
                {
                    return result.Data;
                }
            }

            // Reached when the check already ran or the server call failed, and both cases count
            // as supported.
            return 1;
        }

        /// <summary>
        /// Returns true the first time a version/build pair is seen and records it. With history
        /// {"1.0":"5"} and app 1.0 build 6, the entry becomes "6" and the method returns true. A
        /// second call then returns false.
        /// </summary>
        public bool CheckFirstLoadOfVersion()
        {
            Dictionary<string, string> buildHistory = Application.Settings.AppVersion.BuildHistory;

            if (!buildHistory.ContainsKey(AppInfo.VersionString) || buildHistory[AppInfo.VersionString] != AppInfo.BuildString)
            {
                buildHistory[AppInfo.VersionString] = AppInfo.BuildString;
                Application.Settings.AppVersion.BuildHistory = buildHistory;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The MovementStrength entry is returned no matter which version is running, and its
        /// VersionString and BuildString are not consulted.
        /// </summary>
        public string GetUpdateDialog()
        {
            return VersioningService.UpdateDialogs.MovementStrength.DialogName;
        }

        /// <summary>
        /// Sends Android as 1, iOS as 2 and watchOS as 3. Any other platform is sent as 0.
        /// </summary>
        private int GetOperatingSystem(DevicePlatform platform)
        {
            if (platform == DevicePlatform.Android)
            {
                return 1;
            }
            else if (platform == DevicePlatform.iOS)
            {
                return 2;
            }
            else if (platform == DevicePlatform.watchOS)
            {
                return 3;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Pairs a version and build with a dialog page name. MovementStrength is its only
        /// instance.
        /// </summary>
        private class UpdateDialogs
        {
            public string VersionString { get; set; }
            public string BuildString { get; set; }
            public string DialogName { get; set; }

            public UpdateDialogs(string versionString, string buildString, string dialogName)
            {
                this.VersionString = versionString;
                this.BuildString = buildString;
                this.DialogName = dialogName;
            }

            public static UpdateDialogs MovementStrength= new UpdateDialogs("1.0", "1.0", "MovementStrengthDialogPage");
        }
    }
}
