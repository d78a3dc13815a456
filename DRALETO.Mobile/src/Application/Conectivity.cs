/*
 * Reports network availability and starts a data sync whenever connectivity changes.
 */
using Plugin.Connectivity;

namespace DRALETO.Mobile.Application
{
    public static class Conectivity
    {
        public static bool IsConnected() => CrossConnectivity.Current.IsConnected;

        public static void Initialize()
        {
            // Each Initialize call adds another handler.
            CrossConnectivity.Current.ConnectivityChanged += (s, e) => 
            { DataSyncronization.Syncronize(); };
        }
    }
}
