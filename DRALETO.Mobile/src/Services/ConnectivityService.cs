/*
 * Wraps the connectivity plugin's current IsConnected flag in an instance method marked obsolete.
 */
using Plugin.Connectivity;
using System;

namespace DRALETO.Mobile.Services
{
    [Obsolete("Unused and unmaintained")]
    public class ConnectivityService
    {
        public bool IsConnected()
        {
            return CrossConnectivity.Current.IsConnected;
        }
    }
}
