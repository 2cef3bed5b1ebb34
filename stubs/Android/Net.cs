// Stand-in for Android.Net: uris and connectivity, which reports Wi-Fi, or no network with the setting ANDROID_NETWORK=none.
using System;
using Android.App;

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string _uri;
        private Uri(string uri) => _uri = uri;
        public static Uri Parse(string uriString) => new Uri(uriString);
        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);
        public static Uri FromParts(string scheme, string ssp, string fragment) => new Uri(scheme + ":" + ssp + (fragment != null ? "#" + fragment : ""));
        public string Path => _uri.StartsWith("file://") ? _uri.Substring(7) : new System.Uri(_uri).AbsolutePath;
        public override string ToString() => _uri;
    }

    /// <summary>The device is on Wi-Fi; with ANDROID_NETWORK=none it has no active network, as in airplane mode.</summary>
    public class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo => System.Environment.GetEnvironmentVariable("ANDROID_NETWORK") == "none" ? null : new NetworkInfo();
    }

    public class NetworkInfo : Java.Lang.Object
    {
        public bool IsAvailable => true;
        public bool IsConnectedOrConnecting => true;
        public ConnectivityType Type => ConnectivityType.Wifi;
    }

    public enum ConnectivityType { Mobile = 0, Wifi = 1 }
}
