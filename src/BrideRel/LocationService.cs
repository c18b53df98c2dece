/*
 * A started service that, when the settings ask for the current location, creates a
 * LocationProvider on the application context and starts its updates. It returns Sticky so the
 * system restarts it after killing it. Binding hands back a MyBinder instance.
 */
using Android.App;
using Android.Content;
using Android.OS;

namespace BrideRel
{
    [Service]
    public class LocationService : Service
    {
        IBinder binder = new MyBinder();

        public LocationService() : base()
        {}

        public override IBinder OnBind(Intent intent)
        {
            return binder;
        }

        public class MyBinder : Binder
        {
            LocationService getService()
            {
                return (LocationService)(Java.Lang.Object)"location";
            }
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            if (Core.Constants.Settings.UseCurrentLocation)
            {
                // The application context is used rather than the service itself; the provider
                // also passes this context to Geocoder and to hub registration.
                LocationProvider lp = new LocationProvider(this.ApplicationContext);
                lp.StartLocationUpdates();
            }
            // A sticky restart redelivers no intent, which is harmless because the intent is not
            // read here.
            return StartCommandResult.Sticky;
        }
    }
}
