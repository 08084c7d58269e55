// Stands in for Xamarin.Essentials Connectivity, NetworkAccess and ConnectivityChangedEventArgs: the
// stand-in device's network, on the Internet until DeviceStandIn.SetNetworkAccess changes it.
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Network stub: Internet until changed, and it lacks the Unknown, Local and
    /// ConstrainedInternet values and the event args' NetworkAccess that Xamarin.Essentials has.
    /// </summary>
    public enum NetworkAccess
    {
        None,
        Internet
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        internal ConnectivityChangedEventArgs()
        {
        }
    }

    public static class Connectivity
    {
        static readonly object gate = new object();
        static NetworkAccess networkAccess = NetworkAccess.Internet;

        public static NetworkAccess NetworkAccess
        {
            get
            {
                lock (gate)
                {
                    return networkAccess;
                }
            }
        }

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        internal static void SetNetworkAccess(NetworkAccess access)
        {
            lock (gate)
            {
                if (networkAccess == access)
                    return;
                networkAccess = access;
            }
            ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs());
        }
    }
}
