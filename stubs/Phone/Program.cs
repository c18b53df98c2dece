// The phone's part, and no more: it keeps the app's files in $HOME/Documents, starts the activity
// that the app marks MainLauncher, then turns commands typed one a line into the calls Android
// would make (a location fix, a push message from Google's service, a tap on a notification) and
// prints what comes back.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.Views;
using Android.Widget;
using Gcm.Client;
using WindowsAzure.Messaging;

const string Usage = "usage: screen | location LAT LON | push DEALID MESSAGE... | notifications | tap ID | home | open | hub | quit";

Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Documents"));
Application.Launch(Assembly.Load("BrideRel"));
var locations = (LocationManager)Application.Context.GetSystemService(Context.LocationService);
var notifications = (NotificationManager)Application.Context.GetSystemService(Context.NotificationService);
Console.WriteLine(Usage);

string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    switch (words.FirstOrDefault())
    {
        case null:
            break;
        case "screen" when words.Length == 1:
            Screen();
            break;
        case "location" when words.Length == 3 && double.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude)
            && double.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude):
            foreach (var provider in locations.GetProviders(true))
                locations.SetTestProviderLocation(provider, new Location(provider) { Latitude = latitude, Longitude = longitude });
            break;
        case "push" when words.Length >= 3 && int.TryParse(words[1], out _):
            Application.Context.SendBroadcast(new Intent(GcmClient.MessageAction).PutExtra("dealid", words[1]).PutExtra("message", string.Join(" ", words.Skip(2))));
            break;
        case "notifications" when words.Length == 1:
            lock (notifications.Posted)
            {
                foreach (var posted in notifications.Posted)
                    Console.WriteLine(posted.Key + ": " + posted.Value.Title + " | " + posted.Value.Text);
                if (notifications.Posted.Count == 0)
                    Console.WriteLine("(no notifications)");
            }
            break;
        case "tap" when words.Length == 2 && int.TryParse(words[1], out var id):
            if (!notifications.Tap(id))
                Console.WriteLine("no notification " + id);
            break;
        case "home" when words.Length == 1:
            Application.Home();
            break;
        case "open" when words.Length == 1:
            Application.Open();
            break;
        case "hub" when words.Length == 1:
            lock (NotificationHub.Registrations)
            {
                foreach (var registration in NotificationHub.Registrations)
                    Console.WriteLine(registration.Key + ": " + string.Join(", ", registration.Value));
                if (NotificationHub.Registrations.Count == 0)
                    Console.WriteLine("(no registrations)");
            }
            break;
        case "quit" when words.Length == 1:
            return;
        default:
            Console.WriteLine(Usage);
            break;
    }
}

// The activity on top and its visible views: texts, and a list's rows.
void Screen()
{
    var top = Application.Activities.LastOrDefault();
    Console.WriteLine(top == null ? "(the app is closed)" : top.GetType().Name);
    foreach (var view in top?.Views.Where(v => v.Visibility == ViewStates.Visible) ?? Enumerable.Empty<View>())
    {
        if (view is TextView text)
            Console.WriteLine("  " + text.Text);
        else if (view is ListView list)
            for (var i = 0; i < list.Adapter.Count; i++)
                Console.WriteLine("  - " + list.Adapter.GetItem(i).ToString().Replace("\n", "\n    "));
    }
}
