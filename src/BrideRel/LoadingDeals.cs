/*
 * Shows a loading screen while deals are fetched, then moves on to the Summary screen. OnCreate
 * starts a one-second timer that cycles the message through one, two and three trailing dots. It
 * then subscribes to the static completion event, cleans up old deals and starts the fetch. When
 * the fetch completes, the handler unsubscribes, stops the timer, shows a starting message, waits
 * a second, opens Summary and closes this activity.
 */
using Android.App;
using Android.OS;
using Android.Widget;

using System.Timers;

namespace BrideRel
{
    [Activity(Label = "LoadingDeals", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class LoadingDeals : Activity
    {
        /// <summary>
        /// Dot-cycle state kept between timer ticks; it only takes the values 1, 2 and 3.
        /// </summary>
        private int tracker = 1;
        private string looking = "Looking for deals";
        private Timer ProgressTimer;
        private ProgressBar pb;
        private TextView message;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_loading_deals);

            pb = (ProgressBar)FindViewById(Resource.Id.progressBar);
            message = FindViewById<TextView>(Resource.Id.textViewLoadingMessage);

            // System.Timers.Timer raises Elapsed on a pool thread, so the tick handler must post
            // its text change through RunOnUiThread.
            ProgressTimer = new Timer();
            ProgressTimer.Interval = 1000;
            ProgressTimer.Elapsed += ProgressTimer_Elapsed;
            ProgressTimer.Start();

            // The handler is attached before GetDealsAsync is called, so a completion raised
            // during that call is not missed.
            Statics.OnGetDealsAsyncComplete += LoadingDeals_OnGetDealsAsyncComplete;
            Core.DealProvider.CleanUpOldDeals();
            Statics.GetDealsAsync();
        }

        private void LoadingDeals_OnGetDealsAsyncComplete(string msg)
        {
            // A static event keeps a reference to this activity, so the handler is removed here to
            // let the finished activity be released.
            Statics.OnGetDealsAsyncComplete -= LoadingDeals_OnGetDealsAsyncComplete;
            ProgressTimer.Stop();
            ProgressTimer.Dispose();
            RunOnUiThread(() => {message.Text = "Starting SOLROTIA..."; });
            // Blocks the raising thread for one second so the posted message can appear before
            // Summary starts.
            System.Threading.Thread.Sleep(1000);
            StartActivity(typeof(Summary));
            Finish();
        }

        private void ProgressTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            string dots = ".";

            // For example, tracker 1 shows "." and becomes 2, then 2 shows ".." and becomes 3,
            // then 3 shows "..." and wraps back to 1.
            if (tracker == 1)
            {
                tracker += 1;
            }
            else if (tracker == 2)
            {
                dots = "..";
                tracker += 1;
            }
            else if (tracker == 3)
            {
                dots = "...";
                tracker = 1;
            }

            RunOnUiThread(() => { message.Text = looking + dots; });
        }
    }
}
