// Stand-in for Xamarin.Essentials Launcher, Browser, PhoneDialer, Share, Permissions and
// AppleSignInAuthenticator: each action the phone would take is written to standard output as
// one line; Apple sign-in completes as a test account.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(uri.IsAbsoluteUri);

        public static Task OpenAsync(Uri uri) => DeviceAction.Write($"[Launcher] open {uri}");

        /// <summary>
        /// False when there is no link to open.
        /// </summary>
        public static Task<bool> TryOpenAsync(Uri uri) => uri == null ? Task.FromResult(false) : DeviceAction.Write($"[Launcher] open {uri}");
    }

    public enum BrowserLaunchMode
    {
        SystemPreferred,
        External
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode) => DeviceAction.Write($"[Browser] open {uri}");
    }

    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
                throw new ArgumentNullException(nameof(number));
            DeviceAction.Write($"[PhoneDialer] dial {number}");
        }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
    }

    public static class Share
    {
        public static Task RequestAsync(ShareMultipleFilesRequest request)
            => DeviceAction.Write($"[Share] files {string.Join(", ", request.Files.Select(f => f.FullPath))}");
    }

    public class ShareMultipleFilesRequest
    {
        public List<ShareFile> Files { get; set; } = new List<ShareFile>();
    }

    public class ShareFile
    {
        public ShareFile(string fullPath) => FullPath = fullPath;

        public string FullPath { get; }
    }

    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Disabled,
        Granted,
        Restricted
    }

    /// <summary>
    /// The machine has no permission prompts: the app may read and write its own files.
    /// </summary>
    public static class Permissions
    {
        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission
            => Task.FromResult(PermissionStatus.Granted);

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission
            => Task.FromResult(PermissionStatus.Granted);

        public abstract class BasePermission
        {
        }

        public class StorageRead : BasePermission
        {
        }

        public class StorageWrite : BasePermission
        {
        }
    }

    public static class AppleSignInAuthenticator
    {
        public static Task<WebAuthenticatorResult> AuthenticateAsync()
        {
            Console.WriteLine("[AppleSignIn] signed in as the test account");
            var result = new WebAuthenticatorResult();
            result.Properties["id_token"] = Guid.NewGuid().ToString("N");
            result.Properties["user_id"] = "test-appleid.apple.com";
            return Task.FromResult(result);
        }
    }

    public class WebAuthenticatorResult
    {
        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
    }

    /// <summary>
    /// Writes a device action to the output, where a run shows it.
    /// </summary>
    internal static class DeviceAction
    {
        public static Task<bool> Write(string line)
        {
            Console.WriteLine(line);
            return Task.FromResult(true);
        }
    }
}
