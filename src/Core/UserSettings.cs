/*
 * Serializable user preferences and sync state that UserSettingsProvider writes to the device: zip
 * codes, subscription and push IDs, pending deal IDs, the age flag and cached logos. The computed
 * properties turn these into the strings and tag lists used with the service.
 */
using System;
using System.Collections.Generic;

namespace Core
{
    [Serializable]
    public class UserSettings
    {
        public bool UseCurrentLocation { get; set; }
        public List<string> StaticZipCodes { get; set; }
        public string SubscriptionId { get; set; }
        public string LastKnownZipCode { get; set; }
        public List<string> PendingDealIds { get; set; }

        /// <summary>
        /// Joins the pending IDs for the Deals form field: ["4","9"] gives "4,9", and an empty list
        /// gives an empty string.
        /// </summary>
        public string CommaDelimitedDeals
        {
            get
            {
                return string.Join(",", PendingDealIds);
            }
        }

        /// <summary>
        /// Returns the static zip codes followed by the last known zip code, if one is set and not
        /// already listed. For example, static ["10001"] with last "10002" gives ["10001","10002"].
        /// </summary>
        public List<string> AllZipCodes
        {
            get
            {
                var allZips = new List<string>();
                allZips.AddRange(StaticZipCodes);
                if (!string.IsNullOrEmpty(LastKnownZipCode))
                    if (!allZips.Contains(LastKnownZipCode))
                        allZips.Add(LastKnownZipCode);

                return allZips;
            }
        }

        public bool TwentyOne { get; set; }
        public string PushNotificationServerID { get; set; }
        public byte[] PlatformSpecificData { get; set; }
        public string AppVersion { get; set; }

        public bool NotificationConsent { get; set; }

        /// <summary>
        /// Builds the same list as AllZipCodes, then appends the tag Over21 when TwentyOne is set.
        /// Being read-only, it is skipped by XmlSerializer.
        /// </summary>
        public List<string> NotificationHubTags
        {
            get
            {
                var allZips = new List<string>();
                allZips.AddRange(StaticZipCodes);
                if (!string.IsNullOrEmpty(LastKnownZipCode))
                    if (!allZips.Contains(LastKnownZipCode))
                        allZips.Add(LastKnownZipCode);

                if (TwentyOne)
                    allZips.Add("Over21");

                return allZips;
            }
        }

        public bool ZipCodeStarterMessageViewed { get; set; }

        public List<Logo> CachedLogos { get; set;}
    }
}
