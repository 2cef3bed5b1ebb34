// Stand-in for device services: Xamarin.Essentials, location (Android.Locations, Android.Gms.Location), Play Core updates, the meter-reading SDK, media, HTTP.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;

namespace Xamarin.Essentials
{
    public static class DeviceInfo
    {
        /// <summary>
        /// Gives the host machine's name, unlike Xamarin.Essentials, which gives the name the user
        /// gave the device.
        /// </summary>
        public static string Name => System.Environment.MachineName;
    }
}

namespace Xamarin.Android.Net
{
    /// <summary>
    /// As on the Android emulator, 10.0.2.2 is the host's loopback: requests to it go to 127.0.0.1, or to the loopback
    /// address that the setting STANDIN_LOOPBACK names (to run devices and servers side by side); so do, under their own
    /// name, the names that this machine gives 127.0.0.1 (the file store's, by setup-host.sh). As on the device, a server
    /// it can't reach fails with a WebException.
    /// </summary>
    public class AndroidClientHandler : HttpClientHandler
    {
        /// <summary>
        /// Neither timeout is applied in this stub; the real handler uses them while connecting and
        /// while reading.
        /// </summary>
        public TimeSpan ConnectTimeout { get; set; }
        public TimeSpan ReadTimeout { get; set; }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var uri = request.RequestUri;
            var loopback = System.Environment.GetEnvironmentVariable("STANDIN_LOOPBACK") ?? "127.0.0.1";
            try
            {
                if (loopback != "127.0.0.1" && uri.HostNameType == UriHostNameType.Dns && (await Dns.GetHostAddressesAsync(uri.Host, cancellationToken)).Contains(IPAddress.Loopback))
                    request.Headers.Host = uri.Authority;
                if (uri.Host == "10.0.2.2" || request.Headers.Host != null)
                    request.RequestUri = new UriBuilder(uri) { Host = loopback }.Uri;
                return await base.SendAsync(request, cancellationToken);
            }
            catch (Exception e) when (e is SocketException || e is HttpRequestException { HttpRequestError: HttpRequestError.ConnectionError or HttpRequestError.NameResolutionError })
            {
                throw new WebException(e.Message, e, WebExceptionStatus.ConnectFailure, null);
            }
        }
    }
}

namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        /// <summary>The device's position from the setting ANDROID_LOCATION ("lat,lon"); null when it has none.</summary>
        internal static Location FromSetting()
        {
            var parts = Host.LocationSetting?.Split(',');
            if (parts?.Length != 2) return null;
            return double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
                   && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var lon)
                ? new Location { Latitude = lat, Longitude = lon } : null;
        }
    }

    public interface ILocationListener
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, Availability status, Bundle extras);
    }

    public enum Availability { OutOfService = 0, TemporarilyUnavailable = 1, Available = 2 }
    public enum Accuracy { NoRequirement = 0, Fine = 1, Coarse = 2 }
    public enum Power { NoRequirement = 0, Low = 1, Medium = 2, High = 3 }

    public class Criteria : Java.Lang.Object
    {
        public Accuracy Accuracy { get; set; }
        public Power PowerRequirement { get; set; }
    }

    /// <summary>Has a "gps" provider only when the device's position is set; it reports that position.</summary>
    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public static LocationManager FromContext(Context context) => new LocationManager();
        /// <summary>
        /// Ignores both the criteria and enabledOnly, unlike Android, which picks the provider that
        /// best meets the criteria.
        /// </summary>
        public string GetBestProvider(Criteria criteria, bool enabledOnly) => Location.FromSetting() != null ? GpsProvider : null;
        public Location GetLastKnownLocation(string provider) => provider == GpsProvider ? Location.FromSetting() : null;

        /// <summary>
        /// Reports the set position once and ignores minTime, minDistance and the looper; Android
        /// keeps sending updates until they are removed.
        /// </summary>
        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener, Looper looper)
        {
            var location = GetLastKnownLocation(provider);
            if (location != null) Host.Post(() => listener.OnLocationChanged(location));
        }

        /// <summary>
        /// Does nothing in this stub; on Android, removing the listener stops its updates.
        /// </summary>
        public void RemoveUpdates(ILocationListener listener) { }
    }
}

namespace Android.Gms.Common
{
    public class ConnectionResult : Java.Lang.Object
    {
        public const int Success = 0, ServiceMissing = 1;
    }

    /// <summary>The device has no Play services.</summary>
    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();
        public int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.ServiceMissing;
    }
}

namespace Android.Gms.Location
{
    public abstract class LocationCallback : Java.Lang.Object
    {
        public virtual void OnLocationResult(LocationResult result) { }
    }

    public class LocationResult : Java.Lang.Object
    {
        public IList<Locations.Location> Locations { get; } = new List<Locations.Location>();
    }

    public class LocationRequest : Java.Lang.Object
    {
        public const int PriorityHighAccuracy = 100;
        /// <summary>
        /// The setters return the request unchanged, ignoring their arguments, unlike the Play
        /// services request, which stores them.
        /// </summary>
        public LocationRequest SetPriority(int priority) => this;
        public LocationRequest SetSmallestDisplacement(float smallestDisplacementMeters) => this;
        public LocationRequest SetInterval(long millis) => this;
        public LocationRequest SetFastestInterval(long millis) => this;
    }

    public static class LocationServices
    {
        public static FusedLocationProviderClient GetFusedLocationProviderClient(Context context) => new FusedLocationProviderClient();
    }

    /// <summary>Reports the device's position from its setting, if any.</summary>
    public class FusedLocationProviderClient : Java.Lang.Object
    {
        /// <summary>
        /// Does nothing in this stub, unlike Play services, which stops the callback's updates.
        /// </summary>
        public Task RemoveLocationUpdates(LocationCallback callback) => Task.CompletedTask;

        /// <summary>
        /// Delivers at most one result and ignores the request and looper; Play services keeps
        /// delivering results at the requested interval.
        /// </summary>
        public Task RequestLocationUpdatesAsync(LocationRequest request, LocationCallback callback, Looper looper)
        {
            var location = Locations.Location.FromSetting();
            if (location != null)
            {
                var result = new LocationResult();
                result.Locations.Add(location);
                Host.Post(() => callback.OnLocationResult(result));
            }
            return Task.CompletedTask;
        }

        public Task<Locations.Location> GetLastLocationAsync() => Task.FromResult(Locations.Location.FromSetting());
    }
}

namespace Xamarin.Google.Android.Play.Core.Tasks
{
    public interface IOnSuccessListener { void OnSuccess(Java.Lang.Object result); }

    public class Task : Java.Lang.Object
    {
        private readonly Java.Lang.Object _result;
        internal Task(Java.Lang.Object result) => _result = result;
        public Task AddOnSuccessListener(IOnSuccessListener listener)
        {
            // Always reports success, whereas a Play Core task calls this listener only if it
            // succeeds.
            Host.Post(() => listener.OnSuccess(_result));
            return this;
        }
    }
}

namespace Xamarin.Google.Android.Play.Core.AppUpdate
{
    public enum AppUpdateType { Flexible = 0, Immediate = 1 }

    public static class UpdateAvailability
    {
        public const int Unknown = 0, UpdateNotAvailable = 1, UpdateAvailable = 2, DeveloperTriggeredUpdateInProgress = 3;
    }

    public interface IAppUpdateManager
    {
        Play.Core.Tasks.Task AppUpdateInfo { get; }
        bool StartUpdateFlowForResult(AppUpdateInfo appUpdateInfo, int appUpdateType, global::Android.App.Activity activity, int requestCode);
    }

    /// <summary>No update is ever available.</summary>
    public class AppUpdateInfo : Java.Lang.Object
    {
        public int UpdateAvailability() => AppUpdate.UpdateAvailability.UpdateNotAvailable;
        public bool IsUpdateTypeAllowed(AppUpdateType appUpdateType) => false;
    }
}

namespace Xamarin.Google.Android.Play.Core.AppUpdate.Testing
{
    public class FakeAppUpdateManager : Java.Lang.Object, IAppUpdateManager
    {
        public FakeAppUpdateManager(Context context) { }
        public Play.Core.Tasks.Task AppUpdateInfo => new Play.Core.Tasks.Task(new AppUpdateInfo());
        public bool StartUpdateFlowForResult(AppUpdateInfo appUpdateInfo, int appUpdateType, global::Android.App.Activity activity, int requestCode) => false;
    }
}

namespace Pixolus.MeterReading
{
    public sealed class MeterAppearance : Java.Lang.Object
    {
        private MeterAppearance(string value) => StringValue = value;
        public string StringValue { get; }
        public static MeterAppearance Lcd { get; } = new MeterAppearance("lcd");
        public static MeterAppearance MechanicalWhite { get; } = new MeterAppearance("mechanical_white");
        public static MeterAppearance MechanicalBlack { get; } = new MeterAppearance("mechanical_black");
        public static MeterAppearance MeterAppearanceFromString(string value) =>
            value == Lcd.StringValue ? Lcd : value == MechanicalWhite.StringValue ? MechanicalWhite : value == MechanicalBlack.StringValue ? MechanicalBlack : null;
    }

    public class MeterReadingResult : Java.Lang.Object
    {
        private readonly string _raw;
        internal MeterReadingResult(string raw) => _raw = raw;
        public string RawReadingString() => _raw;
    }

    public class Metadata : Java.Lang.Object { }

    public interface IMeterReadingViewListener
    {
        void OnScanReadings(MeterReadingView meterReadingView, IList<MeterReadingResult> results, Android.Graphics.Bitmap image, Metadata metadata);
        void OnFirstDetection(MeterReadingView meterReadingView);
    }

    public interface ICameraViewListener
    {
        void OnCameraViewCameraError(MeterReadingView meterReadingView);
        void OnCameraViewCameraReady(MeterReadingView meterReadingView);
        void OnCameraViewLayoutChanged(MeterReadingView meterReadingView, bool changed, int left, int top, int right, int bottom);
    }

    /// <summary>The camera shows a blank picture, in which no meter is ever detected; the camera is ready, without torch.</summary>
    public class MeterReadingView : Android.Widget.FrameLayout
    {
        public MeterReadingView(Context context) : base(context) { }
        public MeterReadingView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        private ICameraViewListener _cameraListener;
        public int IntegerDigits { get; set; }
        public int FractionDigits { get; set; }
        public int NumberOfCounters { get; set; }
        public int TimeoutUnreadableCounter { get; set; }
        public int TimeoutAfterLastDetection { get; set; }
        public int Timeout { get; set; }
        public double Zoom { get; set; }
        public bool DebugOverlayVisible { get; set; }
        public MeterAppearance MeterAppearance { get; set; }
        public bool HasTorch => false;
        public bool IsTorchOn { get; private set; }
        public void SetTorchOn(bool on) { }
        public void SetMeterReadingViewListener(IMeterReadingViewListener listener) { }
        public void SetCameraViewListener(ICameraViewListener listener) => _cameraListener = listener;
        public void EnableView() => Host.Post(() => _cameraListener?.OnCameraViewCameraReady(this));
        public void DisableView() { }
    }
}

namespace Android.Media
{
    public enum Orientation { Undefined = 0, Normal = 1, Rotate180 = 3, Rotate90 = 6, Rotate270 = 8 }

    /// <summary>Reads the picture size from the file; the device writes no orientation tag.</summary>
    public class ExifInterface : Java.Lang.Object
    {
        public const string TagImageWidth = "ImageWidth", TagImageLength = "ImageLength", TagOrientation = "Orientation";
        private readonly (int Width, int Height)? _size;

        public ExifInterface(string filename)
        {
            var bytes = System.IO.File.ReadAllBytes(filename);
            _size = Graphics.BlankImage.Size(bytes, 0, bytes.Length);
        }

        public int GetAttributeInt(string tag, int defaultValue) => tag switch
        {
            TagImageWidth => _size?.Width ?? defaultValue,
            TagImageLength => _size?.Height ?? defaultValue,
            _ => defaultValue
        };
    }
}
