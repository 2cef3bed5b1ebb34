/*
 * Maps Android's active network to the app's NetworkStatus: Cellular for a mobile connection, WiFi
 * for a Wi-Fi connection, and NoNetwork otherwise.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Milanor.Building.App.DAL;

namespace Milanor.Building.App.Droid
{
    public class DroidAppConnectivity : AppConnectivity
    {
        public override NetworkStatus InternetConnectionStatus()
        {
            var connectivityManager = (ConnectivityManager)Application.Context.GetSystemService(Context.ConnectivityService);
            var activeConnection = connectivityManager.ActiveNetworkInfo;
            var isOnline = activeConnection != null && activeConnection.IsAvailable;
            if (isOnline)
            {
                var connectionType = activeConnection.Type;
                // An available connection of any other type, such as Ethernet or a VPN, skips both
                // cases and falls through to NoNetwork.
                switch (connectionType)
                {
                    case ConnectivityType.Mobile:
                        return NetworkStatus.Cellular;
                    case ConnectivityType.Wifi:
                        return NetworkStatus.WiFi;
                }
            }

            return NetworkStatus.NoNetwork;
        }
    }
}
