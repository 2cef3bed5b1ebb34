/*
 * Keeps one location object updated from the device. Once location permission is granted,
 * InitializeIfNeeded picks the fused provider when Google Play services is available, otherwise
 * the platform LocationManager. StartUpdatingLocation then registers this object for updates. Both
 * paths feed OnLocationChanged, which copies longitude and latitude into the same CurrentLocation
 * instance, so holders of that instance see new values. CurrentLocation is null until
 * initialisation succeeds.
 */
using System.Linq;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Common;
using Android.Gms.Location;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Milanor.Building.Common.Service;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Services
{
    public class LocationService : LocationCallback, ILocationService, ILocationListener
    {
        /// <summary>
        /// Milliseconds between updates for both providers; the fused provider's fastest interval
        /// is half of this.
        /// </summary>
        private const int TimeInterval = 10000;
        private const int DistanceInterval = 2; // Metry.

        private LocationManager _locationManager;

        private FusedLocationProviderClient _fusedLocationProviderClient;

        private Common.Model.Location _currentLocation;
        public Common.Model.Location CurrentLocation => _currentLocation;

        public void InitializeIfNeeded()
        {
            Context context = Application.Context;
            // Without fine location permission nothing is created and CurrentLocation stays null.
            // The method can be called again once permission is granted.
            if (ContextCompat.CheckSelfPermission(context, Manifest.Permission.AccessFineLocation) != Permission.Granted)
            {
                return;
            }

            // Setup happens once, and a repeat call after it does nothing. The LocationManager
            // path is used only when Play services is not available.
            if (_fusedLocationProviderClient == null)
            {
                if (IsGooglePlayServicesInstalled(context))
                {
                    _fusedLocationProviderClient = LocationServices.GetFusedLocationProviderClient(context);
                    _currentLocation = new Common.Model.Location();

                    StartUpdatingLocation();
                }
                else if (_locationManager == null)
                {
                    _locationManager = LocationManager.FromContext(context);
                    _currentLocation = new Common.Model.Location();

                    StartUpdatingLocation();
                }
            }
        }

        public void StartUpdatingLocation()
        {
            // !!!
            // Pokud máme k dispozici GPlay, tak se vykonává Fused Location, níže Location Manager.
            // !!!
            if (_fusedLocationProviderClient != null)
            {
                // Earlier registrations are removed first, so calling this method again does not
                // add a second stream of callbacks.
                _fusedLocationProviderClient.RemoveLocationUpdates(this);
                LocationRequest locationRequest = new LocationRequest()
                    .SetPriority(LocationRequest.PriorityHighAccuracy)
                    .SetSmallestDisplacement(DistanceInterval)
                    .SetInterval(TimeInterval)
                    .SetFastestInterval(TimeInterval / 2);

                InitializeFusedLocationCallback(locationRequest);
            }
            else if (_locationManager != null)
            {
                _locationManager.RemoveUpdates(this);
                Criteria criteria = new Criteria
                {
                    Accuracy = Accuracy.Fine,
                    PowerRequirement = Power.Medium
                };
                // Passing true limits the choice to enabled providers. A null result means no
                // provider fits, and then no updates are requested.
                string locationProvider = _locationManager.GetBestProvider(criteria, true);

                if (locationProvider != null)
                {
                    // Seeds the position with the provider's last fix; OnLocationChanged ignores a
                    // null fix.
                    OnLocationChanged(_locationManager.GetLastKnownLocation(locationProvider));

                    _locationManager.RequestLocationUpdates(locationProvider, TimeInterval, DistanceInterval, this, Looper.MainLooper);
                }
            }
        }

        private static bool IsGooglePlayServicesInstalled(Context context)
        {
            int result = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(context);
            return result == ConnectionResult.Success;
        }

        /// <summary>
        /// As async void, this method is not awaited by its caller. The last known location is read
        /// only after the update request completes.
        /// </summary>
        private async void InitializeFusedLocationCallback(LocationRequest locationRequest)
        {
            await _fusedLocationProviderClient.RequestLocationUpdatesAsync(locationRequest, this, Looper.MainLooper);
            OnLocationChanged(await _fusedLocationProviderClient.GetLastLocationAsync());
        }

        #region Fused/Google Location Provider Client Callback
        public override void OnLocationResult(LocationResult result)
        {
            // Only the first location of a batch is used.
            OnLocationChanged(result?.Locations?.FirstOrDefault());
        }
        #endregion

        #region Location Manager
        public void OnLocationChanged(Location? location)
        {
            if (location == null)
            {
                return;
            }

            _currentLocation.Longitude = location.Longitude;
            _currentLocation.Latitude = location.Latitude;
        }

        public void OnProviderDisabled(string provider)
        {
        }

        public void OnProviderEnabled(string provider)
        {
        }

        public void OnStatusChanged(string? provider, Availability status, Bundle extras)
        {
        }
        #endregion
    }
}
