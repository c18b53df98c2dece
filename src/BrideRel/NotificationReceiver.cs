using Gcm.Client;

using Android.Content;

namespace BrideRel
{
    /// <summary>
    /// Hands GCM's registrations and messages to PushHandlerService.
    /// </summary>
    [BroadcastReceiver]
    [IntentFilter(new string[] { "com.google.android.c2dm.intent.RECEIVE", "com.google.android.c2dm.intent.REGISTRATION" })]
    public class NotificationReceiver : GcmBroadcastReceiverBase<PushHandlerService>
    {
        public static string[] senderIDs = new string[] { Statics.SenderID };
    }
}
