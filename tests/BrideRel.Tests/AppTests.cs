using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.Widget;
using Core;
using Gcm.Client;
using WindowsAzure.Messaging;
using Xunit;

namespace BrideRel.Tests
{
    /// <summary>
    /// The app's own classes as the stand-in phone runs them, from a fresh install.
    /// </summary>
    [Collection("device")]
    public class AppTests
    {
        private static NotificationManager Notifications
        {
            get { return (NotificationManager)Application.Context.GetSystemService(Context.NotificationService); }
        }

        /// <summary>
        /// Last() throws when no activity is open, so this is read only while the app runs;
        /// StartApp checks Any() before using it.
        /// </summary>
        private static Activity Top
        {
            get { return Application.Activities.Last(); }
        }

        /// <summary>
        /// The user backs out of the app, it is installed afresh and started.
        /// </summary>
        private static void StartApp()
        {
            // The loop ends only once Finish takes each activity off the list. Reset then deletes
            // the saved files and clears Core's cached settings and deals, so the launch behaves
            // like a first run.
            while (Application.Activities.Any())
                Top.Finish();
            Device.Reset();
            // Registrations is also written by the app's background registration, so it is cleared
            // under the same lock that HubTagsAre takes.
            lock (NotificationHub.Registrations)
                NotificationHub.Registrations.Clear();
            Application.Launch(typeof(Splash).Assembly);
        }

        private static void Push(string dealId, string message)
        {
            // The same intent the phone's push command sends. The tests then read the posted
            // notification under the deal id's number, as with 101 and 102.
            Application.Context.SendBroadcast(new Intent(GcmClient.MessageAction).PutExtra("message", message).PutExtra("dealid", dealId));
        }

        private static void Fix(double latitude, double longitude)
        {
            var locations = (LocationManager)Application.Context.GetSystemService(Context.LocationService);
            // Every enabled provider gets the same fix, so the fix reaches the app whichever
            // provider it listens to.
            foreach (var provider in locations.GetProviders(true))
                locations.SetTestProviderLocation(provider, new Location(provider) { Latitude = latitude, Longitude = longitude });
        }

        private static string[] Rows(Activity summary)
        {
            var list = summary.FindViewById<ListView>(Resource.Id.listViewDeals);
            // Each row is the adapter item cast to string; a Summary row joins company, place,
            // message and expiry with newlines.
            return Enumerable.Range(0, list.Adapter.Count).Select(i => (string)list.Adapter.GetItem(i)).ToArray();
        }

        /// <summary>
        /// Waits for what the app does in the background, such as registering with the hub.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            // Polls every 50 ms. After ten seconds the assert fails the test with "timed out"
            // instead of letting it hang.
            var deadline = DateTime.Now.AddSeconds(10);
            while (!condition())
            {
                Assert.True(DateTime.Now < deadline, "timed out");
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Where an async void method posts its continuations and what it throws, as an app's
        /// main thread would; what it throws is recorded instead of ending the process.
        /// </summary>
        private class RecordingContext : SynchronizationContext
        {
            /// <summary>
            /// Filled by Post, which can be called from whichever thread a continuation finishes
            /// on.
            /// </summary>
            public readonly System.Collections.Concurrent.ConcurrentQueue<Exception> Thrown = new System.Collections.Concurrent.ConcurrentQueue<Exception>();
            /// <summary>
            /// Set by OperationCompleted, which an async void method's builder calls on its
            /// captured context when the method ends. It is volatile because WaitFor reads it from
            /// the test thread.
            /// </summary>
            public volatile bool Completed;

            public static RecordingContext Around(Action action)
            {
                var context = new RecordingContext();
                var previous = Current;
                // The context is current only while action runs, which is when an async void
                // method captures it; its later continuations still post here after the previous
                // context is restored.
                SetSynchronizationContext(context);
                try
                {
                    action();
                }
                finally
                {
                    SetSynchronizationContext(previous);
                }
                return context;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                try
                {
                    // Runs the callback inline instead of queuing it. An async void method
                    // rethrows its exceptions by posting them to its context, so they land in
                    // Thrown.
                    d(state);
                }
                catch (Exception e)
                {
                    Thrown.Enqueue(e);
                }
            }

            public override void OperationCompleted()
            {
                Completed = true;
            }
        }

        private static bool HubTagsAre(params string[] tags)
        {
            lock (NotificationHub.Registrations)
                return NotificationHub.Registrations.TryGetValue(Constants.Settings.PushNotificationServerID, out var registered) && registered.SequenceEqual(tags);
        }

        [Fact]
        public void StartSubscribesRegistersAndOpensSummary()
        {
            StartApp();

            var saved = UserSettingsProvider.GetUserSettingsFromDevice();
            Assert.False(string.IsNullOrEmpty(saved.SubscriptionId));
            Assert.False(string.IsNullOrEmpty(saved.PushNotificationServerID));
            Assert.NotEmpty(DealProvider.GetPendingDealIDs());
            // Registration runs in the background; on a fresh start no fix has arrived yet, so the
            // expected tag list is empty.
            WaitFor(() => HubTagsAre());
            Assert.Contains(typeof(LocationService), Application.Services.Keys);
            var summary = Assert.Single(Application.Activities);
            Assert.IsType<Summary>(summary);
            Assert.Empty(Rows(summary));
            // A fresh start has no deals, so the list is empty and the emptyList view is shown
            // instead.
            Assert.Equal(Android.Views.ViewStates.Visible, summary.FindViewById(Resource.Id.emptyList).Visibility);
            Assert.True(Statics.AppIsInForeGround);
        }

        [Fact]
        public void PushInBackgroundPostsNotificationThatOpensTheDeal()
        {
            StartApp();
            // Going home puts the app in the background, so the push posts a notification instead
            // of refreshing Summary, unlike in PushWhileSummaryIsInFrontRefreshesIt.
            Application.Home();

            Push("101", "Two croissants for one");

            // The pushed id is saved as pending before any tap.
            Assert.Equal(new[] { "101" }, UserSettingsProvider.GetUserSettingsFromDevice().PendingDealIds);
            var notification = Notifications.Posted[101];
            Assert.Equal("Two croissants for one", notification.Text);
            Assert.Equal(Resource.Drawable.SOLROTIA, notification.SmallIcon);

            // The tap removes notification 101 and opens Summary. Summary loads the pending deal,
            // empties PendingDealIds and stores location 1's logo on disk, while the cached entry
            // in memory keeps no bytes.
            Assert.True(Notifications.Tap(101));

            Assert.DoesNotContain(101, Notifications.Posted.Keys);
            Assert.IsType<Summary>(Top);
            Assert.Equal("Harbor Bakery\nPier St\nTwo croissants for one\nThis deal will expire at 06:00 PM", Assert.Single(Rows(Top)));
            Assert.Empty(Constants.Settings.PendingDealIds);
            Assert.NotNull(Statics.GetLogoFromDevice("1"));
            Assert.Null(Constants.Settings.CachedLogos.Single().LogoBytes);

            // Offline, the tap still opens the saved deals and the new id waits for the next load.
            Application.Home();
            Push("102", "Free coffee with any cake");
            RecordingContext context = null;
            // The tap happens with the service stopped and under RecordingContext. An empty Thrown
            // then means the failure was handled inside the app, and 102 stays pending for the
            // next load.
            Device.WithServiceDown(() => context = RecordingContext.Around(() => Notifications.Tap(102)));

            Assert.Empty(context.Thrown);
            Assert.IsType<Summary>(Top);
            Assert.Single(Rows(Top));
            Assert.Equal(new[] { "102" }, UserSettingsProvider.GetUserSettingsFromDevice().PendingDealIds);
        }

        [Fact]
        public void PushWhileSummaryIsInFrontRefreshesIt()
        {
            StartApp();
            var first = Top;

            Push("102", "Free coffee with any cake");

            // With Summary in front, the push posts no notification; the old Summary is finished
            // and a new one shows the pushed deal as its single row.
            Assert.DoesNotContain(102, Notifications.Posted.Keys);
            Assert.NotSame(first, Top);
            Assert.DoesNotContain(first, Application.Activities);
            Assert.StartsWith("Harbor Bakery\nPier St\nFree coffee with any cake", Assert.Single(Rows(Top)));
            Assert.True(Statics.AppIsInForeGround);
        }

        [Fact]
        public void LocationFixSavesPostalCodeAndRegistersHubTags()
        {
            StartApp();
            // TwentyOne adds the Over21 tag, which comes after the postal code in the expected
            // tags.
            Constants.Settings.TwentyOne = true;

            Fix(47.6120, -122.3310);

            Assert.Equal("98101", UserSettingsProvider.GetUserSettingsFromDevice().LastKnownZipCode);
            WaitFor(() => HubTagsAre("98101", "Over21"));

            // A fix at 0,0 must not replace the saved code, so 98101 stays as the last known one.
            Fix(0, 0);

            Assert.Equal("98101", Constants.Settings.LastKnownZipCode);

            Constants.Settings.UseCurrentLocation = false;
            Statics.RegisterToHub(Application.Context);
            // With UseCurrentLocation off, the test waits until no registration remains under the
            // push id.
            WaitFor(() => { lock (NotificationHub.Registrations) return !NotificationHub.Registrations.ContainsKey(Constants.Settings.PushNotificationServerID); });

            // Before GCM has given a push id the hub refuses the registration; the app keeps running.
            Constants.Settings.PushNotificationServerID = null;
            // RegisterToHub runs as async void here. Completed shows it has ended, and an empty
            // Thrown shows the hub's refusal was handled.
            var context = RecordingContext.Around(() => Statics.RegisterToHub(Application.Context));
            WaitFor(() => context.Completed);
            Assert.Empty(context.Thrown);
        }

        [Fact]
        public void CheckForNewContentKeepsNewDealIdsPending()
        {
            Device.Reset();
            Device.Subscribe();
            Constants.Deals.Add(new Deal { DealID = "101" });
            Constants.Settings.PendingDealIds.Add("102");

            // Deal 101 is already held and 102 already pending, and the service lists 101, 102 and
            // 103, so only 103 is new. The call returns true and saves 102, 103 as pending; a
            // second call finds nothing new and returns false.
            Assert.True(Statics.CheckForNewContent());
            Assert.Equal(new[] { "102", "103" }, UserSettingsProvider.GetUserSettingsFromDevice().PendingDealIds);
            Assert.False(Statics.CheckForNewContent());

            Device.WithServiceDown(() =>
            {
                // With the service down, the call throws a plain Exception with a fixed message
                // and keeps the network error as InnerException.
                var e = Assert.Throws<Exception>(() => Statics.CheckForNewContent());
                Assert.Equal("Unable to contact the servers right now.", e.Message);
                Assert.NotNull(e.InnerException);
            });
        }

        [Fact]
        public void LogoCacheWritesAndReadsBack()
        {
            Device.Reset();
            var blank = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAYAAABytg0kAAAABHNCSVQICAgIfAhkiAAAABVJREFUCJlj/P///38GBgYGJgYoAAA9+AQA2XyARgAAAABJRU5ErkJggg==");

            Assert.True(Statics.SaveLogoToDevice(new Logo { LocationID = "5", LogoBytes = blank }));
            Assert.NotNull(Statics.GetLogoFromDevice("5"));
            // Saving location 5 a second time overwrites it and still reports success.
            Assert.True(Statics.SaveLogoToDevice(new Logo { LocationID = "5", LogoBytes = blank }));
            // Three arbitrary bytes are refused as a logo, and nothing readable is kept for
            // location 6.
            Assert.False(Statics.SaveLogoToDevice(new Logo { LocationID = "6", LogoBytes = new byte[] { 1, 2, 3 } }));
            Assert.Null(Statics.GetLogoFromDevice("6"));
        }

        [Fact]
        public async Task WithCancellationGivesResultOrCancels()
        {
            // A finished task passes its result through.
            Assert.Equal(7, await Task.FromResult(7).WithCancellation(CancellationToken.None));

            var never = new TaskCompletionSource<int>().Task;
            // An already cancelled token ends the wait with OperationCanceledException even though
            // the task never completes.
            await Assert.ThrowsAsync<OperationCanceledException>(() => never.WithCancellation(new CancellationToken(true)));

            var failed = Task.FromException<int>(new InvalidOperationException("own"));
            // The task's own exception comes out with its own type, not wrapped.
            await Assert.ThrowsAsync<InvalidOperationException>(() => failed.WithCancellation(CancellationToken.None));
        }
    }
}
