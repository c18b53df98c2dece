// Stand-in for the deal service that the app posts to. It answers the six form posts that Core
// sends, in the XML that Core reads, computed from the request and from one data file: deals.xml
// beside the program, or the file that a run names with --DealsFile. Subscribers and their push
// ids live in memory.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace DealService
{
    public static class Service
    {
        public static void Main(string[] args)
        {
            Create(args).Run();
        }

        public static WebApplication Create(string[] args)
        {
            var app = WebApplication.CreateBuilder(args).Build();
            var data = XDocument.Load(app.Configuration["DealsFile"] ?? Path.Combine(AppContext.BaseDirectory, "deals.xml")).Root;
            var deals = data.Elements("deal").ToDictionary(d => (string)d.Attribute("DealID"));
            var locations = data.Elements("location").ToDictionary(l => (string)l.Attribute("LocationID"));
            // Each device's push id, and the subscriber it belongs to.
            var subscriberOfPns = new ConcurrentDictionary<string, string>();

            void Post(string path, Func<IFormCollection, XElement> answer)
            {
                app.MapPost(path, async (HttpRequest request) => Results.Content(answer(await request.ReadFormAsync()).ToString(), "text/xml"));
            }

            Post("/Subscriptions/SubscribeMobile.aspx", form =>
                new XElement("MobileSubscriber", new XElement("SubscriberID", Guid.NewGuid().ToString("N"))));

            Post("/Subscriptions/UpdatePNS.aspx", form =>
            {
                subscriberOfPns[form["PNS"]] = form["SubscriberID"];
                return new XElement("UpdatePNS", new XElement("SubscriberID", form["SubscriberID"].ToString()));
            });

            Post("/Deals/SubscriberDeals.aspx", form =>
                new XElement("SubscriberDeals", subscriberOfPns.ContainsKey(form["PNS"])
                    ? deals.Values.Where(d => DateTime.Parse((string)d.Attribute("Expiration")) > DateTime.Now)
                        .Select(d => new XElement("DealID", (string)d.Attribute("DealID")))
                    : null));

            Post("/getdeals.aspx", form =>
                new XElement("deals", form["Deals"].ToString().Split(',')
                    .Where(id => deals.ContainsKey(id) && (form["Over21"] == "1" || (string)deals[id].Attribute("Over21") != "true"))
                    .Select(id => Fields("deal", deals[id], "DealID", "CompanyName", "ShortText", "Location", "Expiration", "LocationID", "Status"))
                    .Select(d => { d.Add(new XElement("LogoTimestamp", (string)locations[d.Element("LocationID").Value].Attribute("LogoTimestamp"))); return d; })));

            Post("/getlogos.aspx", form =>
                new XElement("logos", form["Locations"].ToString().Split(',').Distinct()
                    .Where(locations.ContainsKey)
                    .Select(id => Fields("location", locations[id], "LocationID", "LogoTimestamp", "Logo"))));

            Post("/getdealdetail.aspx", form =>
                deals.TryGetValue(form["DealID"], out var deal)
                    ? Fields("deal", deal, "CompanyName", "LongText", "Address", "WebURL")
                    : new XElement("NoDeal", new XElement("DealID", form["DealID"].ToString())));

            return app;
        }

        /// <summary>
        /// An element holding one child element a field, each with the value of the source's
        /// attribute of that name.
        /// </summary>
        private static XElement Fields(string name, XElement source, params string[] fields)
        {
            return new XElement(name, fields.Select(f => new XElement(f, (string)source.Attribute(f))));
        }
    }
}
