using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Core;
using Xunit;

namespace BrideRel.Tests
{
    [Collection("device")]
    public class CoreTests
    {
        public CoreTests()
        {
            Device.Reset();
        }

        [Fact]
        public void SubscriptionGetsIdAndDealsForItsPns()
        {
            // Without a registered push id the service knows no subscriber, so no deal ids come
            // back.
            Assert.Empty(DealProvider.GetPendingDealIDs());

            Device.Subscribe();

            Assert.False(string.IsNullOrEmpty(Constants.Settings.SubscriptionId));
            // The service hands out a new id for each SubscribeMobile post, so a second call
            // differs from the saved id.
            Assert.NotEqual(Constants.Settings.SubscriptionId, UserSettingsProvider.GetSubscriptionId());
            // For a known push id the service lists every unexpired deal in its own order, hence
            // the sort.
            Assert.Equal(new[] { "101", "102", "103" }, DealProvider.GetPendingDealIDs().OrderBy(id => id));
        }

        [Fact]
        public void GetDealsFetchesPendingDealsAndLogos()
        {
            Constants.Settings.PendingDealIds.AddRange(new[] { "101", "103", "104" });
            DealProvider.GetDealsAsync();
            // Before subscribing, the call loads nothing and leaves all three ids pending.
            Assert.Equal(3, Constants.Settings.PendingDealIds.Count);
            Assert.Empty(Constants.Deals);

            Device.Subscribe();
            DealProvider.GetDealsAsync();

            // 103 is missing because the service drops a deal marked Over21 unless the request's
            // Over21 is "1". 104 still comes back because getdeals does not check expiration; the
            // app itself marks it expired.
            Assert.Equal(new[] { "101", "104" }, Constants.Deals.Select(d => d.DealID));
            var expired = Constants.Deals[1];
            Assert.True(expired.IsExpired);
            Assert.Equal("Sorry, this deal has expired.", expired.ExpirationMessage);
            Assert.False(Constants.Deals[0].IsExpired);
            Assert.Equal("Harbor Bakery", Constants.Deals[0].CompanyTitle);
            // Both deals' locations, 1 and 2, get their logos fetched and cached with bytes.
            Assert.Equal(new[] { "1", "2" }, Constants.Settings.CachedLogos.Select(l => l.LocationID));
            Assert.All(Constants.Settings.CachedLogos, l => Assert.NotEmpty(l.LogoBytes));
            Assert.Empty(Constants.Settings.PendingDealIds);
            Assert.Equal(new[] { "101", "104" }, DealProvider.GetDealsFromDevice().Select(d => d.DealID));
            Assert.Empty(UserSettingsProvider.GetUserSettingsFromDevice().PendingDealIds);
        }

        [Fact]
        public void GetDealsAsksOnlyForMissingOrNewerLogos()
        {
            Device.Subscribe();
            Constants.Settings.CachedLogos.Add(new Logo { LocationID = "1", LogoTimestamp = new DateTime(2026, 11, 2, 9, 0, 0) });
            // Location 1's cached timestamp is taken as current and location 2's as older than the
            // service's, so only location 2's logo should be asked for again.
            Constants.Settings.CachedLogos.Add(new Logo { LocationID = "2", LogoTimestamp = new DateTime(2026, 11, 1) });
            Constants.Settings.TwentyOne = true;
            Constants.Settings.PendingDealIds.AddRange(new[] { "102", "103" });

            DealProvider.GetDealsAsync();

            // With TwentyOne set, deal 103 comes back this time.
            Assert.Equal(new[] { "102", "103" }, Constants.Deals.Select(d => d.DealID));
            Assert.Equal(new[] { "1", "2" }, Constants.Settings.CachedLogos.Select(l => l.LocationID));
            // Location 2 keeps its place in the list but takes the service's newer timestamp.
            Assert.Equal(new DateTime(2026, 11, 20, 14, 30, 0), Constants.Settings.CachedLogos[1].LogoTimestamp);
        }

        [Fact]
        public async Task GetDealDetailsFillsLongFieldsOnlyWithSubscription()
        {
            Constants.Deals.Add(new Deal { DealID = "102" });
            // Without a subscription, the long fields stay empty.
            Assert.Null(DealProvider.GetDealDetailsAsync("102").LongMessage);

            Device.Subscribe();
            var completed = 0;
            Statics.GetDealDetailsAsyncHandler count = message => completed++;
            Statics.OnGetDealDetailsAsyncComplete += count;
            var deal = await Statics.GetDetailsAsync("102");
            // The handler is removed after the call, so the static event keeps no reference to it
            // once the test ends.
            Statics.OnGetDealDetailsAsyncComplete -= count;

            Assert.Equal(1, completed);

            // The details are written into the deal already held in Constants.Deals and saved to
            // the device file.
            Assert.Same(Constants.Deals[0], deal);
            Assert.Equal("Harbor Bakery", deal.CompanyTitleLong);
            Assert.Equal("A small coffee free with every cake slice before noon.", deal.LongMessage);
            Assert.Equal("12 Pier St, Seattle, WA 98101", deal.LongAddress);
            Assert.Equal("http://harborbakery.example", deal.WebUrl);
            Assert.Equal("http://harborbakery.example", DealProvider.GetDealsFromDevice()[0].WebUrl);
            // Asking for a deal that Constants.Deals does not hold throws.
            Assert.Throws<InvalidOperationException>(() => DealProvider.GetDealDetailsAsync("999"));
        }

        [Fact]
        public void SettingsAndDealsAreKeptOnTheDevice()
        {
            Assert.True(Constants.Settings.UseCurrentLocation);
            Assert.Empty(Constants.Settings.StaticZipCodes);
            // A fresh install uses the current location, has no fixed postal codes and has no
            // settings file.
            Assert.Null(UserSettingsProvider.GetUserSettingsFromDevice());

            Constants.Settings.LastKnownZipCode = "98101";
            Constants.Settings.PendingDealIds.Add("7");
            UserSettingsProvider.SaveUserSettingsToDevice();
            var read = UserSettingsProvider.GetUserSettingsFromDevice();
            Assert.Equal("98101", read.LastKnownZipCode);
            Assert.Equal(new[] { "7" }, read.PendingDealIds);

            File.WriteAllText(Path.Combine(Device.Folder, "usersettings.xml"), "<UserSettings><broken");
            File.WriteAllText(Path.Combine(Device.Folder, "deals.xml"), "not xml");
            Assert.Null(UserSettingsProvider.GetUserSettingsFromDevice());
            // Unreadable settings and deals files read as no settings and no deals, without
            // throwing.
            Assert.Empty(DealProvider.GetDealsFromDevice());

            Constants.Deals.Add(new Deal { DealID = "1", ExpirationTime = DateTime.Now.AddMinutes(-1) });
            Constants.Deals.Add(new Deal { DealID = "2", ExpirationTime = DateTime.Now.AddHours(1) });
            // Deal 1 expired a minute ago, so it is removed both in memory and in the saved file.
            DealProvider.CleanUpOldDeals();
            Assert.Equal(new[] { "2" }, Constants.Deals.Select(d => d.DealID));
            Assert.Equal(new[] { "2" }, DealProvider.GetDealsFromDevice().Select(d => d.DealID));
        }

        [Fact]
        public void UserSettingsListsZipsAndTags()
        {
            var settings = new UserSettings
            {
                StaticZipCodes = new List<string> { "98101", "10001" },
                PendingDealIds = new List<string> { "12", "7" },
                LastKnownZipCode = "10001"
            };
            Assert.Equal("12,7", settings.CommaDelimitedDeals);
            Assert.Equal(new[] { "98101", "10001" }, settings.AllZipCodes);

            settings.LastKnownZipCode = "60601";
            settings.TwentyOne = true;
            // AllZipCodes adds the last known code only when it is not already among the static
            // ones: 10001 was, 60601 is not.
            Assert.Equal(new[] { "98101", "10001", "60601" }, settings.AllZipCodes);
            // NotificationHubTags lists the codes and adds Over21 at the end when TwentyOne is
            // set.
            Assert.Equal(new[] { "98101", "10001", "60601", "Over21" }, settings.NotificationHubTags);
        }
    }
}
