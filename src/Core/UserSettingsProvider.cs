/*
 * Saves the shared Constants.Settings object to usersettings.xml in the personal folder and reads
 * it back. It also makes the two subscription calls to the deal service: one to obtain a
 * subscriber ID and one to register the push-notification ID against it. Loading returns null for
 * a missing or unreadable file, and Constants.Settings then builds defaults. Requests are sent as
 * form POSTs; only GetSubscriptionId parses the XML reply.
 */
using System;
using System.Net;
using System.Xml;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;
using System.Collections.Specialized;

namespace Core
{
    public static class UserSettingsProvider
    {
        #region Methods
        

        public delegate void GetSubscriptionCompleteHandler(string message);
        public static event GetSubscriptionCompleteHandler OnGetSubscriptionComplete;
        private const string SettingsFileName = "usersettings.xml";
        /// <summary>
        /// The subscriber type is fixed in the query string, and AppID is sent as a form field.
        /// </summary>
        private static readonly string GetSubscriptionUri = Constants.DealServiceUrl + "/Subscriptions/SubscribeMobile.aspx?SubscriberType=2";
        private static readonly string RegisterSubscriberPNSUri = Constants.DealServiceUrl + "/Subscriptions/UpdatePNS.aspx";

        private static string PersonalFolderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

        /// <summary>
        /// Always writes Constants.Settings rather than a passed object; reading that property may
        /// first load or create the settings. The StreamWriter overwrites any existing file.
        /// </summary>
        public static void SaveUserSettingsToDevice()
        {
            string filePath = Path.Combine(PersonalFolderPath, SettingsFileName);

            XmlSerializer serializer = new XmlSerializer(typeof(UserSettings));

            using (TextWriter writer = new StreamWriter(filePath))
            {
                serializer.Serialize(writer, Constants.Settings);
            }

        }

        /// <summary>
        /// Any exception while opening or deserializing gives null, the same as a missing file, so
        /// callers must handle null.
        /// </summary>
        public static UserSettings GetUserSettingsFromDevice()
        {
            try
            {
                string filePath = Path.Combine(PersonalFolderPath, SettingsFileName);

                if (System.IO.File.Exists(filePath))
                {
                    using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(UserSettings));
                        return (UserSettings)serializer.Deserialize(stream);
                    }
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Expects a reply rooted at MobileSubscriber with a SubscriberID child; without either,
        /// the chained SelectSingleNode call fails. Network errors reach the caller.
        /// </summary>
        public static string GetSubscriptionId()
        {
            var formValues = new NameValueCollection()
            {
                { "AppID", Constants.AppId }
            };
            var subscriptionResult = HttpPost(formValues, GetSubscriptionUri).DocumentElement;
            return subscriptionResult.SelectSingleNode("/MobileSubscriber").SelectSingleNode("SubscriberID").InnerText;
        }

        /// <summary>
        /// Sends the stored subscription and push IDs. Any exception from the upload is caught and
        /// the reply is not read, so the method returns normally whether or not the service
        /// accepted the registration.
        /// </summary>
        public static void RegisterSubscribersPNS()
        {
            var registerPNSFormValues = new NameValueCollection()
                {
                    { "AppID", Constants.AppId }, 
                    { "SubscriberID", Constants.Settings.SubscriptionId }, 
                    { "PNS", Constants.Settings.PushNotificationServerID }
                };

            try
            {
                using (var client = new WebClient())
                {
                    client.UploadValues(new Uri(RegisterSubscriberPNSUri), registerPNSFormValues);
                }
            }
            catch (Exception exc)
            {
                var message = exc.Message;
            }
        }

        /// <summary>
        /// Posts form data and loads the reply bytes into an XmlDocument. A null XmlResolver keeps
        /// the loader from fetching external resources.
        /// </summary>
        private static XmlDocument HttpPost(NameValueCollection pairs, string uri)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            using (WebClient client = new WebClient())
            {
                var response = client.UploadValues(new Uri(uri), pairs);
                var ms = new MemoryStream(response);
                ms.Flush();
                ms.Position = 0;

                //now can turn the response into doc
                doc.Load(ms);
            }
            return doc;


        }

        /// <summary>
        /// Same as HttpPost, but awaits the upload instead of blocking.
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

        #endregion
    }
}
