/*
 * Android implementation of the watch-app service whose two methods are empty, so starting a
 * session or updating a kick session has no effect on this platform.
 */
using DRALETO.Mobile.Services;
using DRALETO.Mobile.Droid;
using Android.Content;
using Android.Gms.Common.Apis;
using DRALETO.Mobile.ViewModels;
using DRALETO.Mobile.Models;
using Android.Gms.Common;

namespace DRALETO.Mobile.Android.Services
{
    public class AndroidWatchAppService : IWatchAppService
    {
        public void InitializeSession()
        {
        }

        public void UpdateKickSession()
        {
        }
    }
}
