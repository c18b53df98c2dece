using Gcm.Client;

using Android.Content;

namespace BrideRel
{
    /// <summary>
    /// Hands GCM's registrations and messages to PushHandlerService.
    /// </summary>
    [BroadcastReceiver]
    [IntentFilter(new string[] { GcmClient.MessageAction, GcmClient.RegistrationAction })]
    public class NotificationReceiver : GcmBroadcastReceiverBase<PushHandlerService>
    {
        public static string[] senderIDs = new string[] { Statics.SenderID };
    }
}
