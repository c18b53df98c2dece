// Stand-in for the notification hub, a cloud service: each push id's registration with its tags
// is kept in one registry, which a run can print.
using System.Collections.Generic;
using Android.Content;

namespace WindowsAzure.Messaging
{
    public class NotificationHub : Java.Lang.Object
    {
        /// <summary>
        /// Tags by push id; lock it to read.
        /// </summary>
        public static readonly SortedDictionary<string, string[]> Registrations = new SortedDictionary<string, string[]>();

        public NotificationHub(string notificationHubPath, string connectionString, Context context)
        {
        }

        public void Register(string pnsHandle, params string[] tags)
        {
            lock (Registrations)
                Registrations[pnsHandle] = tags;
        }

        public void UnregisterAll(string pnsHandle)
        {
            lock (Registrations)
                Registrations.Remove(pnsHandle);
        }
    }
}
