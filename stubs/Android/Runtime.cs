// Stand-in for the base of Android's runtime as Xamarin binds it: Java's base object, bundles,
// binders, the log and the resource id manager.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        private string text;

        public static implicit operator Object(string value)
        {
            return new Object { text = value };
        }

        public override string ToString()
        {
            return text ?? base.ToString();
        }

        public virtual void Dispose()
        {
        }
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public string GetString(string key)
        {
            return values.TryGetValue(key, out var value) ? value : null;
        }

        public void PutString(string key, string value)
        {
            values[key] = value;
        }
    }

    public interface IBinder
    {
    }

    public class Binder : Java.Lang.Object, IBinder
    {
    }
}

namespace Android.Util
{
    /// <summary>
    /// Writes to the console's error stream, as logcat shows a line.
    /// </summary>
    public static class Log
    {
        public static void Debug(string tag, string msg)
        {
            Console.Error.WriteLine("D/" + tag + ": " + msg);
        }

        public static void Error(string tag, string msg)
        {
            Console.Error.WriteLine("E/" + tag + ": " + msg);
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        private static bool updated;

        /// <summary>
        /// Once, runs the calling app's Resource.UpdateIdValues, which hands the app's resource ids
        /// to the libraries it uses.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateIdValues()
        {
            if (updated)
                return;
            updated = true;
            Assembly.GetCallingAssembly().GetTypes().FirstOrDefault(t => t.Name == "Resource")?.GetMethod("UpdateIdValues")?.Invoke(null, null);
        }
    }
}
