/*
 * Holds state that the Core classes share for the whole process: the service base address, the
 * user's settings and the deal list. Settings and Deals are loaded from the device the first time
 * they are read, and every later read returns that same object. Changes made through those objects
 * stay in memory until a provider writes them back. If no settings can be loaded, defaults with
 * empty lists are created in their place.
 */
using System.Collections.Generic;

namespace Core
{
    public static class Constants
    {
        public const string AppId = "YOUR_APP_ID";

        /// <summary>
        /// Base address of the deal service, read once from DEALSERVICE_URL.
        /// </summary>
        public static readonly string DealServiceUrl = System.Environment.GetEnvironmentVariable("DEALSERVICE_URL") ?? "https://www.dealservice.example";
        public static bool NeedToUpdateNotifications = false;
        private static UserSettings _Settings;
        public static UserSettings Settings 
        { 
            get
            {
                // Only the first read tries the settings file; after that the cached object is
                // returned, even if the file changes later.
                if (_Settings == null)
                {
                    _Settings = UserSettingsProvider.GetUserSettingsFromDevice();
                }

                // Reached when the file is missing or could not be read. The empty lists let
                // callers such as GetDealsAsync call Any or FirstOrDefault on them straight away.
                if (_Settings == null)
                {
                    _Settings = new UserSettings();
                    _Settings.UseCurrentLocation = true;
                    _Settings.StaticZipCodes = new List<string>();
                    _Settings.PendingDealIds = new List<string>();
                    _Settings.CachedLogos = new List<Logo>();
                }

                return _Settings;
            } 
        }

        private static List<Deal> _Deals;
        public static List<Deal> Deals
        {
            get
            {
                // GetDealsFromDevice never returns null, so this load runs only once. Callers then
                // change this same list in place before saving it.
                if (_Deals == null)
                {
                    _Deals = DealProvider.GetDealsFromDevice();
                }
                return _Deals;
            }
            set
            {
                _Deals = value;
            }

        }
    }
}
