using DRALETO.Mobile.Android.Services;
using DRALETO.Mobile.Droid.Services;
using DRALETO.Mobile.Services;
using Prism;
using Prism.Ioc;

namespace DRALETO.Mobile.Droid
{
    /// <summary>
    /// Registers the Android implementations of the platform services. The sign-in services are the
    /// Current instances, because SplashActivity forwards activity results to those.
    /// </summary>
    public class AndroidInitializer : IPlatformInitializer
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton<DeviceNotificationService, AndroidDeviceNotificationService>();
            containerRegistry.RegisterSingleton<AppStoreService, AndroidAppStoreService>();
            containerRegistry.RegisterSingleton<IWatchAppService, AndroidWatchAppService>();
            containerRegistry.RegisterInstance<IGoogleAuthenticationService>(AndroidGoogleAuthenticationService.Current);
            containerRegistry.RegisterInstance<IFacebookAuthenticationService>(AndroidFacebookAuthenticationService.Current);
        }
    }
}
