// Stand-in for Android's activities, services and notifications, and for the part of the system
// that runs them: the app's one context, its activity stack, its running services and the phone's
// system services. Activities and services are started at once, on the caller's thread.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class Application : Context
    {
        public static Context Context { get; } = new Application();

        /// <summary>
        /// The app's assembly, where its activities, services and receivers are declared.
        /// </summary>
        public static Assembly Package { get; private set; }

        /// <summary>
        /// The activity stack, the top last.
        /// </summary>
        public static readonly List<Activity> Activities = new List<Activity>();
        public static readonly Dictionary<Type, Service> Services = new Dictionary<Type, Service>();
        internal static readonly Dictionary<string, Java.Lang.Object> SystemServices = new Dictionary<string, Java.Lang.Object>()
        {
            { LocationService, new LocationManager() },
            { NotificationService, new NotificationManager() }
        };

        /// <summary>
        /// The user starts the app: its activity marked MainLauncher is started.
        /// </summary>
        public static void Launch(Assembly package)
        {
            Package = package;
            Context.StartActivity(package.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true));
        }

        /// <summary>
        /// The user leaves the app: the top activity pauses.
        /// </summary>
        public static void Home()
        {
            Activities.LastOrDefault()?.Pause();
        }

        /// <summary>
        /// The user comes back to the app: the top activity resumes.
        /// </summary>
        public static void Open()
        {
            Activities.LastOrDefault()?.Resume();
        }
    }

    public class Activity : Context
    {
        private readonly List<View> views = new List<View>();
        private bool resumed;

        public Intent Intent { get; set; }

        /// <summary>
        /// The views of the content, in the layout file's order.
        /// </summary>
        public IReadOnlyList<View> Views
        {
            get { return views; }
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        public void SetContentView(int layoutResID)
        {
            views.Clear();
            views.AddRange(View.Inflate(GetType().Assembly, layoutResID));
        }

        public View FindViewById(int id)
        {
            return views.FirstOrDefault(v => v.Id == id);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return (T)FindViewById(id);
        }

        public void RunOnUiThread(Action action)
        {
            action();
        }

        /// <summary>
        /// Pauses and removes the activity; when it was in front, the one below resumes.
        /// </summary>
        public void Finish()
        {
            var wasResumed = resumed;
            Pause();
            Application.Activities.Remove(this);
            if (wasResumed)
                Application.Open();
        }

        internal void Pause()
        {
            if (resumed)
            {
                resumed = false;
                OnPause();
            }
        }

        internal void Resume()
        {
            if (!resumed)
            {
                resumed = true;
                OnResume();
            }
        }

        /// <summary>
        /// Creates the intent's activity on top of the stack, pausing the one it covers. With
        /// SingleTop an activity of that type already on top is kept instead.
        /// </summary>
        internal static void Start(Intent intent)
        {
            var covered = Application.Activities.LastOrDefault();
            if (intent.Flags.HasFlag(ActivityFlags.SingleTop) && covered?.GetType() == intent.Component)
                return;

            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            covered?.Pause();
            Application.Activities.Add(activity);
            activity.OnCreate(null);
            // One that finished or started another while it was created is not resumed.
            if (Application.Activities.LastOrDefault() == activity)
                activity.Resume();
        }
    }

    public abstract class Service : Context
    {
        private static int lastStartId;

        public abstract IBinder OnBind(Intent intent);

        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            return StartCommandResult.Sticky;
        }

        /// <summary>
        /// Creates the intent's service unless it runs already, then hands it the intent.
        /// </summary>
        internal static void Start(Intent intent)
        {
            if (!Application.Services.TryGetValue(intent.Component, out var service))
            {
                service = (Service)Activator.CreateInstance(intent.Component);
                Application.Services[intent.Component] = service;
            }
            service.OnStartCommand(intent, 0, ++lastStartId);
        }
    }

    public enum StartCommandResult
    {
        Sticky = 1,
        NotSticky = 2
    }

    [Flags]
    public enum StartCommandFlags
    {
        Redelivery = 1,
        Retry = 2
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceAttribute : Attribute
    {
    }

    public class Notification : Java.Lang.Object
    {
        public string Title { get; private set; }
        public string Text { get; private set; }
        public int SmallIcon { get; private set; }
        public bool AutoCancel { get; private set; }
        public NotificationDefaults Defaults { get; private set; }
        public PendingIntent ContentIntent { get; private set; }

        public class Builder : Java.Lang.Object
        {
            private readonly Notification notification = new Notification();

            public Builder(Context context)
            {
            }

            public Builder SetAutoCancel(bool autoCancel)
            {
                notification.AutoCancel = autoCancel;
                return this;
            }

            public Builder SetContentIntent(PendingIntent intent)
            {
                notification.ContentIntent = intent;
                return this;
            }

            public Builder SetContentTitle(string title)
            {
                notification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                notification.Text = text;
                return this;
            }

            public Builder SetSmallIcon(int icon)
            {
                notification.SmallIcon = icon;
                return this;
            }

            public Builder SetDefaults(NotificationDefaults defaults)
            {
                notification.Defaults = defaults;
                return this;
            }

            public Notification Build()
            {
                return notification;
            }
        }
    }

    [Flags]
    public enum NotificationDefaults
    {
        Sound = 1,
        Vibrate = 2
    }

    /// <summary>
    /// The phone's one notification manager; disposing it leaves it in service.
    /// </summary>
    public class NotificationManager : Java.Lang.Object
    {
        /// <summary>
        /// The posted notifications by id, as the phone lists them.
        /// </summary>
        public readonly SortedDictionary<int, Notification> Posted = new SortedDictionary<int, Notification>();

        public void Notify(int id, Notification notification)
        {
            lock (Posted)
                Posted[id] = notification;
        }

        /// <summary>
        /// The user taps the notification: one set to cancel itself goes, and its content intent
        /// is sent. False when there is none with that id.
        /// </summary>
        public bool Tap(int id)
        {
            Notification notification;
            lock (Posted)
            {
                if (!Posted.TryGetValue(id, out notification))
                    return false;
                if (notification.AutoCancel)
                    Posted.Remove(id);
            }
            notification.ContentIntent?.Send();
            return true;
        }
    }

    public class PendingIntent : Java.Lang.Object
    {
        private readonly Context context;
        private readonly Intent intent;

        private PendingIntent(Context context, Intent intent)
        {
            this.context = context;
            this.intent = intent;
        }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return new PendingIntent(context, intent);
        }

        public void Send()
        {
            context.StartActivity(intent);
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        Immutable = 0x4000000
    }
}
