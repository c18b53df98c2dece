/*
 * Static helpers for the app. They check the deals server for new pending deal ids, register the
 * device with an Azure Notification Hub under the saved tags, race a task against a cancellation
 * token, and store company logos as JPEG files in the personal folder. GetDealsAsync runs a deal
 * load, moves cached logo bytes from the settings onto disk, saves the settings and then raises
 * its completion event. Every path reads or changes the shared Constants.Settings and persists it
 * through UserSettingsProvider.
 */
using System;
using System.Linq;
using System.IO;
using Android.Graphics;
using Core;
using WindowsAzure.Messaging;
using Android.Content;
using Android.Util;
using System.Threading.Tasks;
using System.Threading;

namespace BrideRel
{
    public static class Statics
    {
        #region hub stuff
        public const string SenderID = "<gcm-sender-id>";//Project Number
        public const string NotificationHubName = "<notification-hub-name>";
        /// <summary>
        /// The key name is the listen-only shared access signature, which lets a device register
        /// but not send.
        /// </summary>
        public const string NotificationHubEndpoint = "Endpoint=sb://<hub-namespace>.servicebus.windows.net/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<shared-access-key>";
        #endregion

        public static bool AppIsInForeGround;

        /// <summary>
        /// Returns true only when some server id is neither already pending nor in Constants.Deals.
        /// For example, ids [5,7] with 5 pending and 7 loaded give false and no save. Any failure,
        /// including the save, is rethrown with a readable message, so callers must catch it.
        /// </summary>
        public static bool CheckForNewContent()
        {
            var newDealIds = false;
            try
            {
                DealProvider.GetPendingDealIDs().ForEach(d =>
                {
                    // Checking both lists keeps PendingDealIds free of repeats and of deals that
                    // are already loaded.
                    if(!Constants.Settings.PendingDealIds.Contains(d) && Constants.Deals.FirstOrDefault(deal => deal.DealID == d)==null)
                    {
                        Constants.Settings.PendingDealIds.Add(d);
                        newDealIds = true;
                    }
                });
                if (newDealIds)
                    UserSettingsProvider.SaveUserSettingsToDevice();

            }
            catch (Exception e)
            {
                throw new Exception("Unable to contact the servers right now.", e);
            }
            return newDealIds;
        }

        #region Push Notification Tag Management
        /// <summary>
        /// Callers cannot await this async void method, so every error is caught here, and Task.Run
        /// keeps the hub's network calls off the calling thread.
        /// </summary>
        public static async void RegisterToHub(Context ctx)
        {
            try
            {
                await Task.Run(() =>
                    {
                        NotificationHub hub = new NotificationHub(NotificationHubName, NotificationHubEndpoint, ctx);
                        // Removing every registration first drops stale tags, so turning
                        // UseCurrentLocation off leaves the device unregistered.
                        hub.UnregisterAll(Constants.Settings.PushNotificationServerID);


                        if (Constants.Settings.UseCurrentLocation)
                            hub.Register(Constants.Settings.PushNotificationServerID, Constants.Settings.NotificationHubTags.ToArray());
                    });
                Log.Debug("NotificationReceiver", "Registerd Device to HUB");
            }
            catch (Exception e)
            {
                // A failed registration is logged; the next location update registers again.
                Log.Error("NotificationReceiver", "Unable to register device to HUB. " + e.Message);
            }
        }
        #endregion

        #region Task Helpers
        /// <summary>
        /// If the token fires first, the caller gets OperationCanceledException while the original
        /// task keeps running, and the using block disposes the token registration.
        /// </summary>
        public static async Task<T> WithCancellation<T>(this Task<T> task, CancellationToken cancellationToken)
        {
            var cancellationCompletionSource = new TaskCompletionSource<bool>();
            using (cancellationToken.Register(() => cancellationCompletionSource.TrySetResult(true)))
            {
                var finishedTask = await Task.WhenAny(task, cancellationCompletionSource.Task);
                if (finishedTask != task)
                    throw new OperationCanceledException(cancellationToken);
            }
            // The task has already finished here, so this await returns its result or rethrows its
            // exception.
            return await task;
        }
        #endregion

        #region Device Logo Management
        /// <summary>
        /// Any exception, such as missing bytes or an image that cannot be decoded, yields false
        /// rather than a throw.
        /// </summary>
        public static bool SaveLogoToDevice(Logo logo)
        {
            try
            {
                var img = BitmapFactory.DecodeByteArray(logo.LogoBytes, 0, logo.LogoBytes.Length);

                string LogoPath=System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "dpsthumbnails");

                if (!System.IO.Directory.Exists(LogoPath))
                {
                    System.IO.Directory.CreateDirectory(LogoPath);
                }

                // FileMode.Create overwrites an older logo for this LocationID already on disk.
                using (var fs = new FileStream(System.IO.Path.Combine(LogoPath, logo.LocationID), FileMode.Create))
                {
                    // The logo is always written as a quality-100 JPEG, whatever format the bytes
                    // came in.
                    img.Compress(Bitmap.CompressFormat.Jpeg, 100, fs);
                }
                return true;
            }
            catch 
            {
                return false;
            }
            
        }
        /// <summary>
        /// This uses the same folder and file name as SaveLogoToDevice and returns DecodeFile's
        /// result, which is null when no file exists.
        /// </summary>
        public static Bitmap GetLogoFromDevice(string LocationID)
        {
            string LogoPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "dpsthumbnails");
            BitmapFactory.Options bmpOptions = new BitmapFactory.Options();
            bmpOptions.InPreferredConfig = Bitmap.Config.Argb8888;
            return BitmapFactory.DecodeFile(System.IO.Path.Combine(LogoPath, LocationID), bmpOptions);
        }
        #endregion

        #region AsyncManagement
        public delegate void GetDealsAsyncHandler(string message);
        public static event GetDealsAsyncHandler OnGetDealsAsyncComplete;

        /// <summary>
        /// Logos that save clear their bytes so the settings stop holding image data, while failed
        /// ones keep their bytes for the next call.
        /// </summary>
        public static async void GetDealsAsync()
        {            
            try
            {
                DealProvider.GetDealsAsync();
            }
            catch (Exception e)
            {
                // Offline, the saved deals are shown and the pending ids wait for the next load.
                Log.Error("Statics", "Unable to get deals. " + e.Message);
            }
            var logos = Constants.Settings.CachedLogos.Where(cl=>cl.LogoBytes!=null);
            if (logos.Any())
            {
                foreach (Logo logo in logos)
                {
                    if (SaveLogoToDevice(logo))
                        Constants.Settings.CachedLogos.First(l => l.LocationID.Equals(logo.LocationID)).LogoBytes=null;
                }
            }
            
            UserSettingsProvider.SaveUserSettingsToDevice();
            // The event is null when nothing is subscribed, and a null message signals completion.
            if(OnGetDealsAsyncComplete!=null)
                OnGetDealsAsyncComplete(null);
        }


        public delegate void GetDealDetailsAsyncHandler(string message);
        public static event GetDealDetailsAsyncHandler OnGetDealDetailsAsyncComplete;
        /// <summary>
        /// The completion event is raised with null before the provider's result is returned.
        /// </summary>
        public static async Task<Deal> GetDetailsAsync(string id)
        {
            var d = DealProvider.GetDealDetailsAsync(id);

            if (OnGetDealDetailsAsyncComplete != null)
                OnGetDealDetailsAsyncComplete(null);
            return d;
        }
        #endregion
    }
}
