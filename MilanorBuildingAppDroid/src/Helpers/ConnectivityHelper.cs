/*
 * Reports whether the device's active network is connected or connecting, using the system
 * ConnectivityManager.
 */
using Android.Content;
using Android.Net;

namespace Milanor.Building.App.Droid.Helpers
{
    public static class ConnectivityHelper
    {
        public static bool IsConnectedOrConnecting(Context context)
        {
            ConnectivityManager? clientManagerStatus = (ConnectivityManager?)context.GetSystemService(Context.ConnectivityService);
            var result = clientManagerStatus?.ActiveNetworkInfo?.IsConnectedOrConnecting;
            // A missing ConnectivityManager or no active network gives false.
            return result ?? false;
        }
    }
}
