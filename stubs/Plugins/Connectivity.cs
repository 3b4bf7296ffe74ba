// Stand-in for Xam.Plugin.Connectivity (not served here): the phone's network state, read from
// this machine's network interfaces. An interface that is up counts, loopback included, since the
// app's server stand-in listens there.
using System;
using System.Linq;
using System.Net.NetworkInformation;

namespace Plugin.Connectivity
{
    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }

    public class Connectivity
    {
        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        public Connectivity()
        {
            NetworkChange.NetworkAvailabilityChanged += (s, e) =>
                ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = IsConnected });
        }

        public bool IsConnected
        {
            get
            {
                return NetworkInterface.GetAllNetworkInterfaces()
                    .Any(n => n.OperationalStatus == OperationalStatus.Up
                        || (n.NetworkInterfaceType == NetworkInterfaceType.Loopback && n.OperationalStatus != OperationalStatus.Down));
            }
        }
    }

    public static class CrossConnectivity
    {
        static readonly Lazy<Connectivity> current = new Lazy<Connectivity>(() => new Connectivity());

        public static Connectivity Current => current.Value;
    }
}
