// Stand-in for the Gcm.Client library and Google's push service behind it: registering issues a
// push id for the app's sender ids, and registrations and messages reach the app through the
// receiver it declares.
using System;
using System.Collections.Concurrent;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;

namespace Gcm.Client
{
    public static class GcmClient
    {
        public const string RegistrationAction = "com.google.android.c2dm.intent.REGISTRATION";
        public const string MessageAction = "com.google.android.c2dm.intent.RECEIVE";

        /// <summary>
        /// The push id issued on this phone for each set of sender ids.
        /// </summary>
        private static readonly ConcurrentDictionary<string, string> registrationIds = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// This phone has Google's services, so the device always passes.
        /// </summary>
        public static void CheckDevice(Context context)
        {
        }

        public static void CheckManifest(Context context)
        {
            if (!Context.Receivers(RegistrationAction).Any() || !Context.Receivers(MessageAction).Any())
                throw new InvalidOperationException("The app declares no receiver for GCM's registrations and messages.");
        }

        public static void Register(Context context, params string[] senderIds)
        {
            var id = registrationIds.GetOrAdd(string.Join(",", senderIds), _ => Guid.NewGuid().ToString("N"));
            context.SendBroadcast(new Intent(RegistrationAction).PutExtra("registration_id", id));
        }
    }

    public abstract class GcmServiceBase : Service
    {
        protected GcmServiceBase(params string[] senderIds)
        {
        }

        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        protected abstract void OnRegistered(Context context, string registrationId);
        protected abstract void OnMessage(Context context, Intent intent);
        protected abstract void OnUnRegistered(Context context, string registrationId);
        protected abstract void OnError(Context context, string errorId);

        internal void Handle(Context context, Intent intent)
        {
            if (intent.Action == GcmClient.RegistrationAction)
                OnRegistered(context, intent.Extras.GetString("registration_id"));
            else
                OnMessage(context, intent);
        }
    }

    public abstract class GcmBroadcastReceiverBase<T> : BroadcastReceiver where T : GcmServiceBase, new()
    {
        public override void OnReceive(Context context, Intent intent)
        {
            new T().Handle(context, intent);
        }
    }

    public static class Resource
    {
        public static class String
        {
            public static int library_name;
        }
    }
}
