/*
 * Runs HubSpotConnect against a local HubSpotApiServer seeded with known forms, properties and
 * contacts. StandInApi starts that server once for the whole class on a free loopback port. The
 * test class constructor runs before every test, points HUBSPOT_API_URL at the server and saves
 * the accepted refresh token into a new, registered settings file. The server keeps its tokens and
 * contact changes in memory, so a change made by one test is visible to the tests that run after
 * it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Web.Script.Serialization;
using HubSpotApi;
using PelteVik.HubSpot.Configuration;
using PelteVik.HubSpot.Structures;
using Xunit;

namespace PelteVik.HubSpot.Tests
{
    /// <summary>
    /// The stand-in for HubSpot's API on a free loopback port, holding 55 contacts.
    /// </summary>
    public class StandInApi : IDisposable
    {
        public const string RefreshToken = "test-refresh-token";
        public readonly string Url;
        private readonly HubSpotApiServer server;

        public StandInApi()
        {
            // Contact i gets vid 1000+i, the address person{i}@example.com, the stage lead and a
            // last-modified time i seconds after a common base, so contact 55 is the most recently
            // updated and vid 1001 the oldest.
            object[] contacts = Enumerable.Range(1, 55).Select(i => (object)new Dictionary<string, object> {
                { "vid", 1000 + i },
                { "properties", new Dictionary<string, object> {
                    { "email", new Dictionary<string, object> { { "value", "person" + i + "@example.com" } } },
                    { "lifecyclestage", new Dictionary<string, object> { { "value", "lead" } } },
                    { "lastmodifieddate", new Dictionary<string, object> { { "value", (1765000000000 + i * 1000).ToString() } } } } },
                { "identity-profiles", new[] { new Dictionary<string, object> { { "identities", new[] {
                    new Dictionary<string, object> { { "type", "EMAIL" }, { "value", "person" + i + "@example.com" }, { "timestamp", 1764000000000 + i } } } } } } }
            }).ToArray();
            Dictionary<string, object> data = new Dictionary<string, object> {
                { "refresh_token", RefreshToken },
                { "forms", new[] {
                    new Dictionary<string, object> { { "name", "Contact us" }, { "guid", "guid-1" }, { "fields", new[] {
                        new Dictionary<string, object> { { "name", "email" }, { "label", "Email" } },
                        new Dictionary<string, object> { { "name", "message" }, { "label", "Message" } } } } },
                    new Dictionary<string, object> { { "name", "Demo" }, { "guid", "guid-2" }, { "fields", new object[0] } } } },
                { "properties", new[] {
                    new Dictionary<string, object> { { "name", "email" }, { "label", "Email" }, { "type", "string" }, { "options", new object[0] } },
                    new Dictionary<string, object> { { "name", "lifecyclestage" }, { "label", "Lifecycle Stage" }, { "type", "enumeration" }, { "options", new[] {
                        new Dictionary<string, object> { { "label", "Lead" }, { "value", "lead" } },
                        new Dictionary<string, object> { { "label", "Customer" }, { "value", "customer" } } } } } } },
                { "contacts", contacts }
            };
            string dataFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(dataFile, new JavaScriptSerializer().Serialize(data));

            int port = FreePort();
            server = new HubSpotApiServer(port, dataFile);
            // The server reads the whole data file in its constructor, which is why the file can
            // be deleted before Start.
            File.Delete(dataFile);
            server.Start();
            Url = "http://127.0.0.1:" + port;
        }

        public static int FreePort()
        {
            // Binding to port 0 lets the system pick an unused port, and the probe is stopped so
            // that the server can bind the same number.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Dispose()
        {
            server.Stop();
        }
    }

    /// <summary>
    /// IClassFixture gives all tests in this class one StandInApi, which is disposed after the last
    /// of them.
    /// </summary>
    public class HubSpotConnectTests : IClassFixture<StandInApi>
    {
        private readonly string settingsPath;

        public HubSpotConnectTests(StandInApi api)
        {
            // Endpoints reads this variable on every access, so setting it here sends all later
            // HubSpot calls to the local server.
            Environment.SetEnvironmentVariable("HUBSPOT_API_URL", api.Url);
            settingsPath = ConfigurationTests.NewSettingsPath();
            RegistryManager.SetPadFilePath(settingsPath);
            ConfigurationManager manager = new ConfigurationManager(settingsPath);
            HSConfigurationItem item = manager.LoadConfiguration();
            item.RefreshToken = StandInApi.RefreshToken;
            manager.SaveConfiguration(item);
        }

        [Fact]
        public void TokenRefreshSavesNewAccessTokenOnlyWhenAccepted()
        {
            // The server answers a refresh with the same refresh token and a new access token, so
            // RefreshToken stays equal while AccessToken becomes non-empty.
            Assert.True(new HubSpotConnect().GetNewToken());
            ConfigurationManager manager = new ConfigurationManager(settingsPath);
            HSConfigurationItem item = manager.LoadConfiguration();
            Assert.False(String.IsNullOrEmpty(item.AccessToken));
            Assert.Equal(StandInApi.RefreshToken, item.RefreshToken);

            // The server rejects any other refresh token with status 400. GetNewToken must then
            // return false and leave both saved tokens untouched.
            item.RefreshToken = "revoked-refresh-token";
            manager.SaveConfiguration(item);
            Assert.False(new HubSpotConnect().GetNewToken());
            HSConfigurationItem kept = manager.LoadConfiguration();
            Assert.Equal("revoked-refresh-token", kept.RefreshToken);
            Assert.Equal(item.AccessToken, kept.AccessToken);
        }

        [Fact]
        public void ListsFormsWithTheirFields()
        {
            HubSpotConnect hubSpot = new HubSpotConnect();
            hubSpot.GetNewToken();
            List<HubForm> forms = hubSpot.Forms.GetAllForms();
            Assert.Equal(new[] { "Contact us", "Demo" }, forms.Select(f => f.Name));
            Assert.Equal("guid-1", forms[0].guid);
            Assert.Equal(new[] { "email:Email", "message:Message" }, forms[0].fields.Select(f => f.name + ":" + f.label));
        }

        [Fact]
        public void ListsContactPropertiesWithOptions()
        {
            // No GetNewToken call comes before this, so the test passes only if the contact calls
            // get an access token from the saved refresh token themselves.
            List<HubSpotFieldProperties> properties = new HubSpotConnect().Contacts.GetAllContactProperties();
            Assert.Equal(new[] { "email", "lifecyclestage" }, properties.Select(p => p.Name));
            Assert.Equal("enumeration", properties[1].Type);
            Assert.Equal(new[] { "Lead:lead", "Customer:customer" }, properties[1].Options.Select(o => o.Label + ":" + o.Value));
        }

        [Fact]
        public void PagesThroughRecentContacts()
        {
            HubContactManager contactManager = new HubSpotConnect().Contacts;
            ContactList first = contactManager.GetRecentContacts();
            // Without count the server returns 20 contacts, and with a count above 55 it returns
            // all of them. A first page of 50 therefore means the library asks for exactly 50 per
            // page.
            Assert.Equal(50, first.Contacts.Count);
            Assert.True(first.HasMore);

            // The offsets name the oldest contact of the first page, so the second page holds the
            // 5 remaining contacts and HasMore is false.
            ContactList second = contactManager.GetRecentContacts(first.VidOffset, first.TimeOffset);
            Assert.False(second.HasMore);
            Assert.Equal(5, second.Contacts.Count);
            // Another test may have updated a contact, so only the set of contacts is fixed.
            List<contacts> all = first.Contacts.Concat(second.Contacts).ToList();
            // Sorting the VIDs as strings matches numeric order here, because every VID from 1001
            // to 1055 has four digits.
            Assert.Equal(Enumerable.Range(1001, 55).Select(v => v.ToString()), all.Select(c => c.VID).OrderBy(v => v));
            Assert.All(all, c => Assert.Equal("person" + (int.Parse(c.VID) - 1000) + "@example.com", c.Properties["email"]));
        }

        [Fact]
        public void LooksUpContactByEmail()
        {
            HubContactManager contactManager = new HubSpotConnect().Contacts;
            contacts contact = contactManager.GetContactByEmail("person7@example.com");
            Assert.Equal("1007", contact.VID);
            Assert.Equal("lead", contact.Properties["lifecyclestage"]);
            Assert.Equal("person7@example.com", contact.IdentityProfiles[0].Identities[0].Value);
            // The server answers an unknown address with 404, which GetContactByEmail must turn
            // into null.
            Assert.Null(contactManager.GetContactByEmail("nobody@example.com"));
        }

        [Fact]
        public void MarksContactAsCustomer()
        {
            HubContactManager contactManager = new HubSpotConnect().Contacts;
            // Marking writes lifecyclestage and a new lastmodifieddate on the server, which moves
            // this contact to the front of the recent list for later tests.
            Assert.True(contactManager.SetContactAsCustomer("person9@example.com"));
            Assert.Equal("customer", contactManager.GetContactByEmail("person9@example.com").Properties["lifecyclestage"]);
            Assert.False(contactManager.SetContactAsCustomer("nobody@example.com"));
        }

        [Fact]
        public void RecentContactsIsNullWhenTokenCannotBeRefreshed()
        {
            // Nothing listens on a port that was just probed free, so the token refresh fails; the
            // next test's constructor sets the variable back.
            Environment.SetEnvironmentVariable("HUBSPOT_API_URL", "http://127.0.0.1:" + StandInApi.FreePort());
            Assert.Null(new HubSpotConnect().Contacts.GetRecentContacts());
        }
    }
}
