// Stand-in for Android's location services: the phone's one LocationManager with a network and a
// GPS provider, fixes handed to listeners as Android's mock-location call does, and a geocoder over
// a small table of real postal-code centres (postalcodes.csv).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Android.Content;
using Android.OS;

namespace Android.Locations
{
    public enum Accuracy
    {
        Fine = 1,
        Coarse = 2
    }

    public enum Power
    {
        Low = 1,
        High = 3
    }

    public enum Availability
    {
        OutOfService = 0,
        TemporarilyUnavailable = 1,
        Available = 2
    }

    public class Criteria : Java.Lang.Object
    {
        public Accuracy Accuracy { get; set; }
        public Power PowerRequirement { get; set; }
    }

    public interface ILocationListener
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, Availability status, Bundle extras);
    }

    public class Location : Java.Lang.Object
    {
        public Location(string provider)
        {
            Provider = provider;
        }

        public string Provider { get; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class LocationManager : Java.Lang.Object
    {
        /// <summary>
        /// The phone's providers, all enabled, with the accuracy and power of each.
        /// </summary>
        private readonly Dictionary<string, (Accuracy Accuracy, Power Power)> providers = new Dictionary<string, (Accuracy, Power)>()
        {
            { "network", (Accuracy.Coarse, Power.Low) },
            { "gps", (Accuracy.Fine, Power.High) }
        };
        private readonly List<(string Provider, ILocationListener Listener)> listeners = new List<(string, ILocationListener)>();

        public IList<string> GetProviders(bool enabledOnly)
        {
            return providers.Keys.ToList();
        }

        /// <summary>
        /// The provider at least as accurate as asked that needs no more power than allowed, or
        /// null.
        /// </summary>
        public string GetBestProvider(Criteria criteria, bool enabledOnly)
        {
            return providers.Where(p => p.Value.Accuracy <= criteria.Accuracy && p.Value.Power <= criteria.PowerRequirement)
                .Select(p => p.Key).FirstOrDefault();
        }

        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
        {
            lock (listeners)
                listeners.Add((provider, listener));
        }

        public void SetTestProviderLocation(string provider, Location loc)
        {
            List<ILocationListener> current;
            lock (listeners)
                current = listeners.Where(l => l.Provider == provider).Select(l => l.Listener).ToList();
            current.ForEach(l => l.OnLocationChanged(loc));
        }
    }

    public class Address : Java.Lang.Object
    {
        public string PostalCode { get; set; }
    }

    public class Geocoder : Java.Lang.Object
    {
        private const double RangeKm = 5;

        public Geocoder(Context context)
        {
        }

        /// <summary>
        /// The nearest postal codes whose centres lie within a few kilometres, nearest first.
        /// </summary>
        public IList<Address> GetFromLocation(double latitude, double longitude, int maxResults)
        {
            return File.ReadLines(Path.Combine(AppContext.BaseDirectory, "postalcodes.csv")).Skip(1)
                .Select(line => line.Split(','))
                .Select(f => (Code: f[0], Km: DistanceKm(latitude, longitude, double.Parse(f[1], CultureInfo.InvariantCulture), double.Parse(f[2], CultureInfo.InvariantCulture))))
                .Where(p => p.Km <= RangeKm)
                .OrderBy(p => p.Km)
                .Take(maxResults)
                .Select(p => new Address { PostalCode = p.Code })
                .ToList();
        }

        /// <summary>
        /// Great-circle distance on a sphere of the earth's mean radius.
        /// </summary>
        private static double DistanceKm(double lat1, double lon1, double lat2, double lon2)
        {
            double rad = Math.PI / 180;
            var a = Math.Pow(Math.Sin((lat2 - lat1) * rad / 2), 2)
                + Math.Cos(lat1 * rad) * Math.Cos(lat2 * rad) * Math.Pow(Math.Sin((lon2 - lon1) * rad / 2), 2);
            return 2 * 6371 * Math.Asin(Math.Sqrt(a));
        }
    }
}
