// Stand-in for Plugin.Connectivity: the machine's real network state.
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }
}

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        private static readonly Lazy<ConnectivityImplementation> _current = new Lazy<ConnectivityImplementation>(() => new ConnectivityImplementation());

        public static ConnectivityImplementation Current => _current.Value;
    }

    /// <summary>
    /// Connected while a network interface other than loopback is up, or while the app's web API
    /// (DRALETO_API_URL, default http://127.0.0.1:5080/) accepts a connection.
    /// </summary>
    public class ConnectivityImplementation
    {
        private bool _wasConnected;

        public ConnectivityImplementation()
        {
            _wasConnected = IsConnected;
            NetworkChange.NetworkAddressChanged += (s, e) =>
            {
                var isConnected = IsConnected;
                if (isConnected == _wasConnected)
                    return;
                _wasConnected = isConnected;
                ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = isConnected });
            };
        }

        /// <summary>
        /// Raised when IsConnected changes.
        /// </summary>
        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        /// <summary>
        /// Unlike Plugin.Connectivity, whose IsConnected reflects only the platform's network
        /// state, this stub also counts the app's API accepting a TCP connection, so with no
        /// non-loopback interface up each read can block for up to a second.
        /// </summary>
        public bool IsConnected
            => NetworkInterface.GetAllNetworkInterfaces().Any(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.OperationalStatus == OperationalStatus.Up)
               || ApiReachable();

        private static bool ApiReachable()
        {
            var url = Environment.GetEnvironmentVariable("DRALETO_API_URL");
            var api = new Uri(string.IsNullOrEmpty(url) ? "http://127.0.0.1:5080/" : url);
            using (var client = new TcpClient())
            {
                try
                {
                    return client.ConnectAsync(api.Host, api.Port).Wait(1000) && client.Connected;
                }
                catch (AggregateException)
                {
                    return false;
                }
            }
        }
    }
}
