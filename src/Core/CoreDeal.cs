/*
 * Defines the two serializable records that are cached on the device: a deal as parsed from the
 * service, and one location's logo image. Each logo carries the timestamp used to decide whether
 * to fetch it again.
 */
using System;

namespace Core
{
    [Serializable]
    public class Deal
    {
        public string DealID { get; set; }
        public string CompanyTitle { get; set; }
        public string CompanyTitleLong { get; set; }
        public string ShortMessage { get; set; }
        public string LongMessage { get; set; }
        public string ShortAddress { get; set; }
        public string LongAddress { get; set; }
        /// <summary>
        /// Compared with DateTime.Now when the deal is parsed and again by CleanUpOldDeals.
        /// </summary>
        public DateTime ExpirationTime { get; set; }
        public string ExpirationMessage { get; set; }
        public bool IsExpired { get; set; }
        public string WebUrl { get; set; }
        public string Status { get; set; }
        public string LocationID { get; set; }
        /// <summary>
        /// Compared with the cached Logo's timestamp for the same LocationID to decide whether to
        /// request a newer logo.
        /// </summary>
        public DateTime LogoTimestamp { get; set; }
    }

    [Serializable]
    public class Logo
    {
        public string LocationID { get; set; }
        public DateTime LogoTimestamp { get; set; }
        public byte[] LogoBytes { get; set; }
    }
}
