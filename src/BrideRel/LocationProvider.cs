/*
 * Requests coarse, low-power location updates and turns each fix into a postal code.
 * StartLocationUpdates picks the best enabled provider and registers this object as the listener.
 * On each fix, OnLocationChanged reverse-geocodes the coordinates, stores the postal code as the
 * last known zip code and saves the settings to the device. It then registers with the hub whether
 * or not geocoding succeeded. The three provider status callbacks do nothing.
 */
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Util;

using System;
using Java.Lang;

namespace BrideRel
{
    public class LocationProvider : Java.Lang.Object, Android.Locations.ILocationListener
    {
        Context ctx;
        LocationManager locMgr;
        const int RequestLocationId = 0;

        readonly string[] LocationPermissions = new string[] { "android.permission.ACCESS_COARSE_LOCATION", "android.permission.ACCESS_FINE_LOCATION" };

        public LocationProvider(Context context) : base()
        {
            this.ctx = context;
            // The manager is fetched once and reused by StartLocationUpdates.
            locMgr = (LocationManager)ctx.GetSystemService(Context.LocationService);
        }
        
        public void StartLocationUpdates()
        {
            Criteria criteriaForLocationService = new Criteria();
            criteriaForLocationService.Accuracy = Accuracy.Coarse;
            criteriaForLocationService.PowerRequirement = Power.Low;
            //find best available provider
            string locationProvider = locMgr.GetBestProvider(criteriaForLocationService, true);

            // With no usable provider, nothing is requested and OnLocationChanged is never called.
            if (locationProvider != null)
            {
                // Updates arrive at most every 300000 ms (five minutes) and only after a move of
                // at least 804 metres.
                locMgr.RequestLocationUpdates(locationProvider, 300000, 804f, this);
            }
        }
        
        
        public void OnLocationChanged(Location location)
        {
            Geocoder geocoder = new Geocoder(ctx);
            try
            {
                // Asks for at most one address; an empty or null result makes the [0] access
                // throw, which the catch below logs, leaving the stored zip code unchanged.
                string ZipCode = geocoder.GetFromLocation(location.Latitude, location.Longitude, 1)[0].PostalCode;

                Core.Constants.Settings.LastKnownZipCode = ZipCode;
                Core.UserSettingsProvider.SaveUserSettingsToDevice();
                Log.Debug("LocationProvider", "Got Location: " + ZipCode);
            }
            catch (System.Exception e)
            {
                Log.Debug("LocationProvider", "Unable to get location. " + e.Message);
            }
            // Runs after both the success path and the failure path.
            Statics.RegisterToHub(ctx);
        }
        
        public void OnProviderDisabled(string provider)
        {
            
        }
        public void OnProviderEnabled(string provider)
        {
           
        }

        public void OnStatusChanged(string provider, Availability status, Bundle extras)
        {
           
        }
    }
}
