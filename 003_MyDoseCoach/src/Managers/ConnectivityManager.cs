/*
 * Re-evaluates the app status whenever network connectivity changes, running each update on a
 * background task that nobody awaits. StartListening and StopListening must be paired, because
 * each StartListening call attaches the handler again.
 */
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace MyDoseCoach.Managers
{
    class ConnectivityManager
    {
        public static void StartListening()
        {
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
        }

        public static void StopListening()
        {
            Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;

        }

        static void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            Task.Run(() =>
            {
                return App.StatusManager.UpdateAppStatus();
            });
		}
	}
}
