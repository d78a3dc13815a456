/*
 * Starts a background sync that, when connected, only waits ten seconds.
 */
using System;
using System.Threading.Tasks;

namespace DRALETO.Mobile.Application
{
    public class DataSyncronization
    {
        public static void Syncronize()
        {
            // Returns without waiting, because RunDataSync is async void and gives back no task.
            Task.Run(() => { RunDataSync(); });
        }

        private static async void RunDataSync()
        {
            if (Conectivity.IsConnected())
            {
                await Task.Delay(10000);
            }
        }
    }
}
