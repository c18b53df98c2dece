using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrideRel.Tests
{
    [CollectionDefinition("device")]
    public class DeviceCollection : ICollectionFixture<Device>
    {
    }

    /// <summary>
    /// The device the tests run on: a scratch home whose Documents folder is the app's Personal
    /// folder, and the deal service stand-in on loopback, both set before Core is first touched.
    /// </summary>
    public class Device : IDisposable
    {
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "briderel-tests-" + Guid.NewGuid().ToString("N"), "Documents");
        private static Microsoft.AspNetCore.Builder.WebApplication service;

        public Device()
        {
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("HOME", Path.GetDirectoryName(Folder));
            StartService("http://127.0.0.1:0");
            Environment.SetEnvironmentVariable("DEALSERVICE_URL", service.Urls.First());
        }

        private static void StartService(string url)
        {
            service = DealService.Service.Create(new[] { "--urls", url, "--Logging:LogLevel:Default=Warning" });
            service.StartAsync().Wait();
        }

        /// <summary>
        /// Runs the action while the deal service is down, then starts it again at its address.
        /// </summary>
        public static void WithServiceDown(Action action)
        {
            var url = service.Urls.First();
            service.StopAsync().Wait();
            try
            {
                action();
            }
            finally
            {
                StartService(url);
            }
        }

        /// <summary>
        /// A fresh install: the app's files are gone and nothing is loaded in memory.
        /// </summary>
        public static void Reset()
        {
            foreach (var entry in Directory.GetFileSystemEntries(Folder))
            {
                if (Directory.Exists(entry))
                    Directory.Delete(entry, true);
                else
                    File.Delete(entry);
            }
            foreach (var name in new[] { "_Settings", "_Deals" })
                typeof(Core.Constants).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>
        /// The device subscribes and hands the service a new push id.
        /// </summary>
        public static void Subscribe()
        {
            Core.Constants.Settings.SubscriptionId = Core.UserSettingsProvider.GetSubscriptionId();
            Core.Constants.Settings.PushNotificationServerID = "pns-" + Guid.NewGuid().ToString("N");
            Core.UserSettingsProvider.RegisterSubscribersPNS();
        }

        public void Dispose()
        {
            service.StopAsync().Wait();
            Directory.Delete(Path.GetDirectoryName(Folder), true);
        }
    }
}
