/*
 * Handles GCM push traffic. Each message's deal id is added to the pending ids in the settings and
 * saved. If the app is in the foreground, a static event is raised so open screens can refresh;
 * otherwise a system notification is posted that opens LoadingDeals when tapped. On registration,
 * a new or changed registration id is stored, saved and registered with the subscriber service,
 * and the device is then registered to the hub.
 */
using System;

using Gcm.Client;

using Android.App;
using Android.Content;
using Android.Util;

namespace BrideRel
{
    [Service]
    public class PushHandlerService : GcmServiceBase
    {
        //These events are needed in order to update the UI live.
        public static event NotificationReceivedWhileActive OnNotificationReceivedWhileActive;
        public delegate void NotificationReceivedWhileActive();
        
        /// <summary>
        /// The sender ids are handed to the GCM base class, which uses them to register the device.
        /// </summary>
        public PushHandlerService() : base(NotificationReceiver.senderIDs) { }

        protected override void OnError(Context context, string errorId)
        {
            Log.Error("NotificationReceiver", "Error: " + errorId);
        }

        protected override void OnMessage(Context context, Intent intent)
        {            
            // A null intent leaves the settings untouched and posts nothing.
            if (intent == null)
                return;

            // A key missing from the extras yields null for that string.
            string msg = intent.Extras.GetString("message");
            string dealID = intent.Extras.GetString("dealid");

            // The id is recorded and saved before either branch runs, so it stays pending in both
            // the foreground case and the background case.
            Core.Constants.Settings.PendingDealIds.Add(dealID);
            Core.UserSettingsProvider.SaveUserSettingsToDevice();

            if (Statics.AppIsInForeGround)
            {
                // With no subscribers, nothing refreshes, but the id is still stored as pending.
                if (OnNotificationReceivedWhileActive != null)
                    OnNotificationReceivedWhileActive();
            }
            else
            {
                CreateNotification(msg, dealID);
            }
        }

        protected override void OnRegistered(Context context, string registrationId)
        {
            // Settings are written to the device and the id handed to the deal service only when the
            // registration id is new or has changed.
            if (string.IsNullOrEmpty(Core.Constants.Settings.PushNotificationServerID) || !Core.Constants.Settings.PushNotificationServerID.Equals(registrationId))
            {
                Core.Constants.Settings.PushNotificationServerID = registrationId;
                Core.UserSettingsProvider.SaveUserSettingsToDevice();
                Core.UserSettingsProvider.RegisterSubscribersPNS();
            }
            Log.Debug("NotificationReceiver", "Registered Device to GCM");

            // Hub registration runs on every registration callback, even when the id is unchanged.
            Statics.RegisterToHub(context);
        }

        protected override void OnUnRegistered(Context context, string registrationId)
        {
            
        }

        private void CreateNotification(string msg, string dealID)
        {
            using (var notificationManager = GetSystemService(Context.NotificationService) as NotificationManager)
            {
                // Tapping the notification opens LoadingDeals, which fetches deals again before
                // showing Summary.
                Intent resultIntent = new Intent(this , typeof(LoadingDeals));
                
                // NewTask is required to start an activity from a service context; SingleTop
                // reuses the activity if it is already on top.
                resultIntent.AddFlags(ActivityFlags.NewTask | ActivityFlags.SingleTop);

                // With request code 0 and an identical intent, every notification gets the same
                // PendingIntent.
                PendingIntent pendingIntent = PendingIntent.GetActivity(ApplicationContext, 0, resultIntent, PendingIntentFlags.Immutable);
                
                //Create a new notification.
                var notificationBuilder = new Notification.Builder(ApplicationContext)
                    .SetAutoCancel(true)
                    .SetContentIntent(pendingIntent)
                    .SetContentTitle("New Deal From SOLROTIA")
                    .SetContentText(msg)
                    .SetSmallIcon(Resource.Drawable.SOLROTIA)
                    .SetDefaults(NotificationDefaults.Sound | NotificationDefaults.Vibrate);

                // The deal id is used as the notification id, so a second push for deal "42"
                // replaces notification 42, while pushes for different deals appear as separate
                // notifications.
                notificationManager.Notify(int.Parse(dealID), notificationBuilder.Build());
            }
        }
    }
}
