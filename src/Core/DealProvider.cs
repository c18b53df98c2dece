/*
 * Talks to the deal service through form POSTs that return XML, and keeps Constants.Deals in step
 * with a deals.xml file in the personal folder. GetPendingDealIDs asks which deal IDs are waiting
 * for this device's push-notification ID. GetDealsAsync fetches the pending deals, requests logos
 * for locations whose cache is missing or stale, appends the deals, saves them and then clears the
 * pending IDs. GetDealDetailsAsync fills in the long fields of one stored deal. Every request goes
 * through HttpPost, and CleanUpOldDeals drops expired deals and rewrites the file.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Collections.Specialized;
using System.Xml;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using System.Threading.Tasks;

namespace Core
{
    public static class DealProvider
    {
        #region Methods

        /// <summary>
        /// Built once from the service base address when the class is first used.
        /// </summary>
        private static readonly string GetDealsUri = Constants.DealServiceUrl + "/getdeals.aspx";
        private static readonly string GetLogosUri = Constants.DealServiceUrl + "/getlogos.aspx";
        private static readonly string GetDetailsUri = Constants.DealServiceUrl + "/getdealdetail.aspx";
        private static readonly string GetDealIdsUri = Constants.DealServiceUrl + "/Deals/SubscriberDeals.aspx";

        /// <summary>
        /// Folder that holds deals.xml for both SaveDealsToDevice and GetDealsFromDevice.
        /// </summary>
        private static string PersonalFolderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
        private const string DealsFileName = "deals.xml";

        /// <summary>
        /// Runs the whole sync on the calling thread. It does nothing unless there are pending deal
        /// IDs and a subscription ID.
        /// </summary>
        public static void GetDealsAsync()
        {
            if (Constants.Settings.PendingDealIds.Any())
            {
                var deals = new List<Deal>();
                var neededLogos = new List<string>();

                // Returning here leaves PendingDealIds as they are, so the same IDs are requested
                // on a later call once a subscription ID exists.
                if (string.IsNullOrEmpty(Constants.Settings.SubscriptionId))
                {
                    return;
                }

                // Deals is the comma-joined list of pending IDs, so ["12","15"] is sent as
                // "12,15". Over21 is "1" or "0", taken from TwentyOne.
                var getDealFormValues = new NameValueCollection()
                    {
                        { "AppID", Constants.AppId },
                        { "SubscriberID", Constants.Settings.SubscriptionId },
                        { "Deals", Constants.Settings.CommaDelimitedDeals },
                        { "Over21", Constants.Settings.TwentyOne ? "1" : "0" }
                    };

                // If HttpPost throws, nothing below runs: the pending IDs stay and nothing is
                // saved.
                var dealResult = HttpPost(getDealFormValues, GetDealsUri).DocumentElement;
                if (dealResult != null)
                {
                    // This absolute XPath matches deal elements directly under a root element
                    // named deals; any other root gives no matches.
                    var newDeals = dealResult.SelectNodes("/deals/deal");
                    foreach (XmlNode dealNode in newDeals)
                    {
                        // Every element read here must be present, and both dates must be
                        // parseable by DateTime.Parse in the current culture. Otherwise the call
                        // throws before anything is saved.
                        var newDeal = new Deal()
                        {
                            DealID = dealNode.SelectSingleNode("DealID").InnerText,
                            CompanyTitle = dealNode.SelectSingleNode("CompanyName").InnerText,
                            ShortMessage = dealNode.SelectSingleNode("ShortText").InnerText,
                            ShortAddress = dealNode.SelectSingleNode("Location").InnerText,
                            ExpirationTime = DateTime.Parse(dealNode.SelectSingleNode("Expiration").InnerText),
                            LocationID = dealNode.SelectSingleNode("LocationID").InnerText,
                            LogoTimestamp = DateTime.Parse(dealNode.SelectSingleNode("LogoTimestamp").InnerText)
                        };

                        // Example: a deal that expires at 14:30 and is parsed at 13:00 gets "This
                        // deal will expire at 02:30 PM" in an English culture. Parsed at 15:00,
                        // the same deal is marked expired. The message is set only here and is not
                        // refreshed later.
                        if (DateTime.Now < newDeal.ExpirationTime)
                        {
                            newDeal.ExpirationMessage = "This deal will expire at " + newDeal.ExpirationTime.ToString("hh:mm tt");
                        }
                        else
                        {
                            newDeal.ExpirationMessage = "Sorry, this deal has expired.";
                            newDeal.IsExpired = true;
                        }

                        // Status is optional and stays null when the element is absent.
                        if (dealNode.SelectSingleNode("Status") != null)
                        {
                            newDeal.Status = dealNode.SelectSingleNode("Status").InnerText;
                        }

                        // Looks up the cached logo by LocationID. A logo is requested when none is
                        // cached or when the deal reports a newer LogoTimestamp. Two deals at the
                        // same location can add that ID twice.
                        var logo = Constants.Settings.CachedLogos.FirstOrDefault(l => l.LocationID.Equals(newDeal.LocationID));

                        if (logo == null || logo.LogoTimestamp < newDeal.LogoTimestamp)
                        {
                            neededLogos.Add(newDeal.LocationID);
                        }

                        deals.Add(newDeal);
                    }

                    // Appends to the shared in-memory list, which is the list SaveDealsToDevice
                    // writes below.
                    Constants.Deals.AddRange(deals);
                }
                // Runs even if the deal reply had no root element, in which case neededLogos is
                // empty and this block is skipped.
                if (neededLogos.Any())
                {
                    // Locations is the comma-joined list of location IDs, for example "7,9".
                    var getLogoFormValues = new NameValueCollection()
                        {
                            { "AppID", Constants.AppId},
                            { "Locations", string.Join(",", neededLogos) }
                        };
                    
                    var logosResult = HttpPost(getLogoFormValues, GetLogosUri).DocumentElement;
                    if (logosResult != null)
                    {
                        var newLogos = logosResult.SelectNodes("/logos/location");
                        foreach (XmlNode l in newLogos)
                        {
                            // The Logo element carries the image as base64 text; text that is not
                            // valid base64 makes Convert.FromBase64String throw.
                            var newLogo = new Logo()
                            {
                                LocationID = l.SelectSingleNode("LocationID").InnerText,
                                LogoTimestamp = DateTime.Parse(l.SelectSingleNode("LogoTimestamp").InnerText),
                                LogoBytes = Convert.FromBase64String(l.SelectSingleNode("Logo").InnerText)
                            };

                            // The older logo for the same LocationID is replaced, so FirstOrDefault
                            // above finds the newest one.
                            Constants.Settings.CachedLogos.RemoveAll(c => c.LocationID.Equals(newLogo.LocationID));
                            Constants.Settings.CachedLogos.Add(newLogo);
                        }
                    }
                }

                // Deals are saved first. The pending IDs are then cleared and the settings
                // written, so the emptied list and any new logos reach the settings file in the
                // same save.
                SaveDealsToDevice(Constants.Deals);

                Constants.Settings.PendingDealIds.Clear();
                UserSettingsProvider.SaveUserSettingsToDevice();
            }
        }

        /// <summary>
        /// Finds the stored deal with First, so the ID must already be in Constants.Deals or First
        /// throws. Without a subscription ID, the deal is returned unchanged and nothing is saved.
        /// </summary>
        public static Deal GetDealDetailsAsync(string DealID)
        {
            //first lets find the deal
            var returnDeal = Constants.Deals.First(d => d.DealID.Equals(DealID));

            if (string.IsNullOrEmpty(Constants.Settings.SubscriptionId))
            {
                return returnDeal;
            }

            var getDealDetailFormValues = new NameValueCollection()
                {
                    { "DealID", returnDeal.DealID},
                    { "AppID", Constants.AppId },
                    { "SubscriberID", Constants.Settings.SubscriptionId }
                };
            var dealDetailResult = HttpPost(getDealDetailFormValues, GetDetailsUri).DocumentElement;
            if (dealDetailResult != null)
            {
                // The long fields are filled only when the reply's root is a deal element;
                // otherwise the deal keeps its current values.
                var detailResult = dealDetailResult.SelectSingleNode("/deal");
                if (detailResult != null)
                {
                    returnDeal.CompanyTitleLong = detailResult.SelectSingleNode("CompanyName").InnerText;
                    returnDeal.LongMessage = detailResult.SelectSingleNode("LongText").InnerText;
                    returnDeal.LongAddress = detailResult.SelectSingleNode("Address").InnerText;
                    returnDeal.WebUrl = detailResult.SelectSingleNode("WebURL").InnerText;
                }
            }
            // Runs whenever the request succeeds, even if no detail was found, and rewrites the
            // whole list.
            SaveDealsToDevice(Constants.Deals);
            return returnDeal;
        }

        /// <summary>
        /// Returns an empty list when no push-notification ID is stored or the reply has no root
        /// element; otherwise it returns the text of each DealID element.
        /// </summary>
        public static List<string> GetPendingDealIDs()
        {
            var dealIDs = new List<string>();
            if (!string.IsNullOrEmpty(Constants.Settings.PushNotificationServerID))
            {
                var pendingDealsFormValues = new NameValueCollection()
                {
                    { "AppID", Constants.AppId },
                    { "PNS", Constants.Settings.PushNotificationServerID }
                };
                var pendingDealsResult = HttpPost(pendingDealsFormValues, GetDealIdsUri).DocumentElement;
                if (pendingDealsResult != null)
                {
                    // Matches DealID elements directly under a SubscriberDeals root; any other
                    // root gives no IDs.
                    var dealResult = pendingDealsResult.SelectNodes("/SubscriberDeals/DealID");

                    foreach (XmlNode deal in dealResult)
                    {
                        dealIDs.Add(deal.InnerText);
                    }
                }
            }
            return dealIDs;
        }

        /// <summary>
        /// Posts the pairs as form data and parses the raw reply bytes as XML. Setting XmlResolver
        /// to null stops the loader from fetching external DTDs or entities. Network and XML errors
        /// reach the caller.
        /// </summary>
        private static XmlDocument HttpPost(NameValueCollection pairs, string uri)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            using (WebClient client = new WebClient())
            {
                var response = client.UploadValues(new Uri(uri), pairs);
                // Wraps the reply bytes so XmlDocument can read them from position zero.
                var ms = new MemoryStream(response);
                ms.Flush();
                ms.Position = 0;

                //now can turn the response into doc
                doc.Load(ms);
            }
            return doc;


        }

        /// <summary>
        /// Same as HttpPost, but awaits the upload instead of blocking the caller.
        /// </summary>
        private static async Task<XmlDocument> HttpPostAsync(NameValueCollection pairs, string uri)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            using (WebClient client = new WebClient())
            {
                var response = await client.UploadValuesTaskAsync(new Uri(uri), pairs);
                var ms = new MemoryStream(response);
                ms.Flush();
                ms.Position = 0;

                //now can turn the response into doc
                doc.Load(ms);
            }
            return doc;

        }

        /// <summary>
        /// Overwrites deals.xml (append is false) with the whole list, so the file matches the list
        /// passed in.
        /// </summary>
        public static void SaveDealsToDevice(List<Deal> deals)
        {
            string filePath = Path.Combine(PersonalFolderPath, DealsFileName);
            XmlSerializer serializer = new XmlSerializer(typeof(List<Deal>));

            using (TextWriter writer = new StreamWriter(filePath, false))
            {
                serializer.Serialize(writer, deals);
            }

        }

        /// <summary>
        /// Returns the stored list, or a new empty list when the file is missing or cannot be
        /// deserialized, so the result is never null.
        /// </summary>
        public static List<Deal> GetDealsFromDevice()
        {
            string filePath = Path.Combine(PersonalFolderPath, DealsFileName);

            if (File.Exists(filePath))
            {
                using (TextReader reader = new StreamReader(filePath))
                {
                    try
                    {
                        XmlSerializer xsDeals = new XmlSerializer(typeof(List<Deal>));
                        return (List<Deal>)xsDeals.Deserialize(reader);
                    }
                    catch
                    {
                        return new List<Deal>();
                    }
                }
            }

            return new List<Deal>();
        }

        /// <summary>
        /// Expired deals are collected first and removed after the loop, because removing items
        /// from a List while a foreach enumerates it throws InvalidOperationException. The test
        /// uses ExpirationTime rather than IsExpired, so deals that have expired since they were
        /// parsed are also removed.
        /// </summary>
        public static void CleanUpOldDeals()
        {
            var _cleanUp = new List<Deal>();
            foreach (var deal in Constants.Deals)
            {
                if (deal.ExpirationTime < DateTime.Now)
                {
                    _cleanUp.Add(deal);
                }
            }
            _cleanUp.ForEach(d =>
            {
                Constants.Deals.Remove(d);
            });

            DealProvider.SaveDealsToDevice(Constants.Deals);
        }

        #endregion
    }
}
