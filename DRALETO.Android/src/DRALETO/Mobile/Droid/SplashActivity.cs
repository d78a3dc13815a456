/*
 * Launcher activity that hosts the Xamarin.Forms app. OnCreate initialises plugins, authentication
 * and image support, then Forms, and finally loads the app. The other overrides pass Android
 * callbacks (resume, back press, activity results, permission results) on to the libraries and
 * sign-in services that depend on them. The static Context field exposes the application context
 * to other code once startup has run.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Microsoft.AppCenter.Crashes;
using Plugin.CurrentActivity;
using Plugin.VersionTracking;
using Xamarin.Auth;
using Xamarin.Auth.Presenters.XamarinAndroid;
using Xamarin.Forms.Platform.Android;

using FFImageLoading.Forms.Platform;
using Xamarin.Essentials;
using Result = Android.App.Result;

using Rg.Plugins.Popup;

using Xamarin.Forms;

using DRALETO.Mobile.Droid.Services;

namespace DRALETO.Mobile.Droid
{
    [Activity(Name = "org.norvavo.countthekicks.SplashActivity", Label = "DRALETO", Icon = "@drawable/icon", RoundIcon = "@drawable/roundIcon", Theme = "@style/SplashTheme", MainLauncher = true, NoHistory = false, LaunchMode = LaunchMode.SingleInstance, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class SplashActivity : FormsAppCompatActivity
    {
        /// <summary>
        /// Set during OnCreate to the application context. It stays null until then, and is never
        /// set when the activity is not the task root.
        /// </summary>
        public static Context Context;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // If another activity already roots this task, OnCreate returns after base setup
            // without initialising anything or loading the app.
            if (!IsTaskRoot)
                return;

            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            // Failures in these plugin set-up calls are only written to the console, so startup
            // carries on without them.
            try
            {
                CrossCurrentActivity.Current.Init(this, bundle);
                CustomTabsConfiguration.CustomTabsClosingMessage = null;
                CrossVersionTracking.Current.Track();
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
            
            // Unlike the block above, a failure here is logged and then rethrown, which aborts
            // startup.
            try
            {

                AuthenticationConfiguration.Init(this, bundle);
                CachedImageRenderer.Init(true);
                
                // Forms flags have to be set before Forms.Init runs below.
                Xamarin.Forms.Forms.SetFlags("CarouselView_Experimental", "IndicatorView_Experimental");
                Device.SetFlags(new[]
                {
                    "CarouselView_Experimental", "IndicatorView_Experimental"
                });
                
                Xamarin.Essentials.Platform.Init(this, bundle);
                Popup.Init(this);
                Xamarin.Forms.Forms.Init(this, bundle);

                // Assigned after Forms.Init and before the sign-in services initialise and the app
                // loads.
                Context = this.ApplicationContext;
                AndroidGoogleAuthenticationService.Initialize(this);
                AndroidFacebookAuthenticationService.Initialize(this);
                
                LoadApplication(new DraletoApp(new AndroidInitializer()));
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
                throw;
            }

           
        }

        protected override void OnResume()
        {
            base.OnResume();
            Xamarin.Essentials.Platform.OnResume(null);
        }

        public override void OnBackPressed()
        {
            try
            {
                // The popup library receives base.OnBackPressed as the handler to run when no
                // popup consumes the back press.
                Popup.SendBackPressed(base.OnBackPressed);
            }
            catch (Exception ex1)
            {
                // If that throws, the app tries to finish the current activity. Only if that also
                // fails is the first exception reported to crash tracking, tagged with the class
                // name and a trace label.
                try
                {
                    CrossCurrentActivity.Current.Activity.Finish();
                }
                catch (Exception)
                {
                    var properties = new Dictionary<string, string> { { "Class", GetType()?.Name ?? "Unknown" }, { "Dev Trace", "OnBackPressed, second exception" } };
                    Crashes.TrackError(ex1, properties, new ErrorAttachmentLog[0]);
                }
            }            
        }


        protected override void OnActivityResult(int requestCode, Result result, Intent intent)
        {
            base.OnActivityResult(requestCode, result, intent);
            
            // A result matching the Google service's request code is handled by that service
            // alone. If its Current is null, the result is dropped.
            if(requestCode == AndroidGoogleAuthenticationService.AuthActivityID)
            {
                AndroidGoogleAuthenticationService.Current?.HandleResult(result, intent);
                return;
            }
            
            // Any other result with this fixed request code goes to the Facebook service, when
            // that service has a current instance.
            if (requestCode == 64206)
            {
                AndroidFacebookAuthenticationService.Current?.HandleResult(result, intent);
            }
        }


        public override void OnRequestPermissionsResult(int requestCode, string[] permissions,
            [GeneratedEnum] global::Android.Content.PM.Permission[] grantResults)
            {
                // Essentials receives permission results before the base handler does.
                Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
                base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            }
    }
}
