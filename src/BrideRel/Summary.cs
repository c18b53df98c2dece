/*
 * Shows Core.Constants.Deals as a list with one four-line row per deal, and shows the emptyList
 * view when there are none. From OnResume to OnPause it sets Statics.AppIsInForeGround and listens
 * to PushHandlerService's static event; on a push it starts LoadingDeals and finishes itself.
 */
using System.Linq;

using Android.App;
using Android.OS;
using Android.Widget;

namespace BrideRel
{
    /// <summary>
    /// Lists the saved deals; while in front it takes pushes itself and reloads.
    /// </summary>
    [Activity(Label = "Summary", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class Summary : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_summary);

            var dealList = FindViewById<ListView>(Resource.Id.listViewDeals);
            dealList.EmptyView = FindViewById(Resource.Id.emptyList);
            // The rows are built once, on creation, so deals added later appear only in a new
            // Summary.
            var rows = Core.Constants.Deals.Select(d => d.CompanyTitle + "\n" + d.ShortAddress + "\n" + d.ShortMessage + "\n" + d.ExpirationMessage).ToList();
            dealList.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, rows);
        }

        protected override void OnResume()
        {
            base.OnResume();
            Statics.AppIsInForeGround = true;
            // The static event holds this activity until OnPause removes the handler, so a paused
            // Summary never reacts to a push.
            PushHandlerService.OnNotificationReceivedWhileActive += Summary_OnNotificationReceivedWhileActive;
        }

        protected override void OnPause()
        {
            PushHandlerService.OnNotificationReceivedWhileActive -= Summary_OnNotificationReceivedWhileActive;
            Statics.AppIsInForeGround = false;
            base.OnPause();
        }

        private void Summary_OnNotificationReceivedWhileActive()
        {
            // LoadingDeals fetches the pushed deal and opens a fresh Summary.
            RunOnUiThread(() =>
            {
                StartActivity(typeof(LoadingDeals));
                Finish();
            });
        }
    }
}
