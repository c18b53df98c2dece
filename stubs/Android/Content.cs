// Stand-in for Android's contexts, intents and broadcast receivers. A context starts activities and
// services and sends broadcasts to the receivers that the app declares, as Android finds them in
// the manifest that Xamarin makes from the [BroadcastReceiver] and [IntentFilter] attributes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.OS;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string LocationService = "location";
        public const string NotificationService = "notification";

        public Context ApplicationContext
        {
            get { return Application.Context; }
        }

        public Java.Lang.Object GetSystemService(string name)
        {
            // An unknown name throws KeyNotFoundException here, while Android returns null.
            return Application.SystemServices[name];
        }

        public void StartActivity(Type type)
        {
            StartActivity(new Intent(this, type));
        }

        public void StartActivity(Intent intent)
        {
            Activity.Start(intent);
        }

        public void StartService(Intent intent)
        {
            Service.Start(intent);
        }

        public void SendBroadcast(Intent intent)
        {
            // Each matching receiver is created and run at once on the caller's thread, while
            // Android's broadcasts arrive asynchronously on the main thread.
            foreach (var receiver in Receivers(intent.Action))
                ((BroadcastReceiver)Activator.CreateInstance(receiver)).OnReceive(this, intent);
        }

        /// <summary>
        /// The app's receivers whose intent filters name the action.
        /// </summary>
        internal static IEnumerable<Type> Receivers(string action)
        {
            return Application.Package.GetTypes().Where(t => t.IsDefined(typeof(BroadcastReceiverAttribute))
                && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(action)));
        }
    }

    public class Intent : Java.Lang.Object
    {
        public Intent(string action)
        {
            Action = action;
        }

        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        public string Action { get; }
        public Type Component { get; }
        public ActivityFlags Flags { get; private set; }
        public Bundle Extras { get; private set; }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            Extras = Extras ?? new Bundle();
            Extras.PutString(name, value);
            return this;
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000,
        SingleTop = 0x20000000
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class BroadcastReceiverAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Portrait = 1
    }
}
