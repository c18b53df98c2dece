using System;

using Gcm.Client;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;

namespace BrideRel
{
    /// <summary>
    /// The launcher: makes sure the device has a subscription, registers for pushes, starts
    /// location tracking and hands over to LoadingDeals.
    /// </summary>
    [Activity(Label = "Splash", MainLauncher = true, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class Splash : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_splash);

            // Without a subscription id no deals can be fetched; when the servers can't be reached
            // the app goes on and asks again at the next start.
            if (string.IsNullOrEmpty(Core.Constants.Settings.SubscriptionId))
            {
                try
                {
                    Core.Constants.Settings.SubscriptionId = Core.UserSettingsProvider.GetSubscriptionId();
                    Core.UserSettingsProvider.SaveUserSettingsToDevice();
                }
                catch (Exception e)
                {
                    Log.Error("Splash", "Unable to get a subscription. " + e.Message);
                }
            }

            GcmClient.CheckDevice(this);
            GcmClient.CheckManifest(this);
            GcmClient.Register(this, NotificationReceiver.senderIDs);

            StartService(new Intent(this, typeof(LocationService)));

            StartActivity(typeof(LoadingDeals));
            Finish();
        }
    }
}
