// Stand-in for HubSpot's API, for runs and tests on this machine: an HTTP server on 127.0.0.1 that
// keeps the state of a data file in memory and serves the calls that PelteVik.HubSpot makes.
// Run: mono HubSpotApi.exe <port> [data-file]
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace HubSpotApi
{
    public class HubSpotApiServer
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly JavaScriptSerializer json = new JavaScriptSerializer();
        private readonly HashSet<string> accessTokens = new HashSet<string>();
        private readonly string refreshToken;
        private readonly object forms, properties;
        private readonly List<Dictionary<string, object>> contacts;

        public HubSpotApiServer(int port, string dataFile)
        {
            json.MaxJsonLength = int.MaxValue;
            Dictionary<string, object> data = (Dictionary<string, object>)json.DeserializeObject(File.ReadAllText(dataFile));
            refreshToken = (string)data["refresh_token"];
            forms = data["forms"];
            properties = data["properties"];
            contacts = ((object[])data["contacts"]).Cast<Dictionary<string, object>>().ToList();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public static void Main(string[] args)
        {
            string dataFile = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json");
            new HubSpotApiServer(int.Parse(args[0]), dataFile).Start();
            Console.WriteLine("HubSpot API stand-in listening on http://127.0.0.1:" + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            Thread thread = new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (HttpListenerException) { return; }
                    catch (ObjectDisposedException) { return; }
                    Handle(context);
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath;
            string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            int status = 200;
            object answer;

            if (request.HttpMethod == "POST" && path == "/oauth/v1/token")
            {
                Dictionary<string, string> form = body.Split('&').Select(p => p.Split(new[] { '=' }, 2))
                    .ToDictionary(p => Uri.UnescapeDataString(p[0]), p => p.Length > 1 ? Uri.UnescapeDataString(p[1].Replace('+', ' ')) : "");
                string given;
                // Only grant_type and refresh_token are checked here, and client_id and
                // client_secret are ignored; HubSpot's token endpoint, unlike this stub, refuses a
                // refresh without the app's credentials.
                if (form.TryGetValue("grant_type", out given) && given == "refresh_token" && form.TryGetValue("refresh_token", out given) && given == refreshToken)
                {
                    string accessToken = Guid.NewGuid().ToString("N");
                    accessTokens.Add(accessToken);
                    // Every token issued here stays valid until the server stops, and expires_in
                    // is only reported; HubSpot's access tokens stop working once that time has
                    // passed.
                    answer = new Dictionary<string, object> { { "access_token", accessToken }, { "refresh_token", refreshToken }, { "expires_in", 21600 } };
                }
                else
                {
                    status = 400;
                    answer = Error("BAD_REFRESH_TOKEN", "missing or unknown refresh token");
                }
            }
            else if (!IsAuthorized(request.Headers["Authorization"]))
            {
                status = 401;
                answer = Error("EXPIRED_AUTHENTICATION", "missing or unknown access token");
            }
            else
            {
                answer = Route(request.HttpMethod, path, request.QueryString, body, ref status);
            }
            Send(context.Response, status, answer);
        }

        private bool IsAuthorized(string header)
        {
            return header != null && header.StartsWith("Bearer ") && accessTokens.Contains(header.Substring("Bearer ".Length));
        }

        private object Route(string method, string path, NameValueCollection query, string body, ref int status)
        {
            string[] segments = path.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            if (method == "GET" && path == "/forms/v2/forms")
                return forms;
            if (method == "GET" && path == "/properties/v1/contacts/properties")
                return properties;
            if (method == "GET" && path == "/contacts/v1/lists/recently_updated/contacts/recent")
                return RecentContacts(query);
            status = 404;
            if (method == "GET" && segments.Length == 6 && path.StartsWith("/contacts/v1/contact/email/") && segments[5] == "profile")
            {
                Dictionary<string, object> contact = contacts.FirstOrDefault(c => String.Equals(Property(c, "email"), segments[4], StringComparison.OrdinalIgnoreCase));
                if (contact == null)
                    return Error("NOT_FOUND", "contact does not exist");
                status = 200;
                return contact;
            }
            if (method == "POST" && segments.Length == 6 && path.StartsWith("/contacts/v1/contact/vid/") && segments[5] == "profile")
            {
                Dictionary<string, object> contact = contacts.FirstOrDefault(c => Convert.ToString(c["vid"]) == segments[4]);
                if (contact == null)
                    return Error("NOT_FOUND", "contact does not exist");
                Dictionary<string, object> contactProperties = (Dictionary<string, object>)contact["properties"];
                // Any property name is stored as given in this stub, whereas HubSpot rejects an
                // update that names a contact property that does not exist.
                foreach (Dictionary<string, object> pair in (object[])((Dictionary<string, object>)json.DeserializeObject(body))["properties"])
                    contactProperties[(string)pair["property"]] = new Dictionary<string, object> { { "value", pair["value"] } };
                long now = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
                contactProperties["lastmodifieddate"] = new Dictionary<string, object> { { "value", now.ToString() } };
                status = 204;
                return null;
            }
            return Error("NOT_FOUND", "no such resource");
        }

        /// <summary>
        /// Contacts newest first; a page starts after the contact that vidOffset and timeOffset name.
        /// </summary>
        private object RecentContacts(NameValueCollection query)
        {
            // No upper limit on count is applied here, unlike HubSpot, which caps a page of this
            // list at 100 contacts.
            int count = query["count"] == null ? 20 : int.Parse(query["count"]);
            long vidOffset = query["vidOffset"] == null ? long.MaxValue : long.Parse(query["vidOffset"]);
            long timeOffset = query["timeOffset"] == null ? long.MaxValue : long.Parse(query["timeOffset"]);
            List<Dictionary<string, object>> after = contacts
                .OrderByDescending(LastModified).ThenByDescending(c => Convert.ToInt64(c["vid"]))
                .Where(c => LastModified(c) < timeOffset || (LastModified(c) == timeOffset && Convert.ToInt64(c["vid"]) < vidOffset))
                .ToList();
            List<Dictionary<string, object>> page = after.Take(count).ToList();
            if (page.Count > 0)
            {
                vidOffset = Convert.ToInt64(page.Last()["vid"]);
                timeOffset = LastModified(page.Last());
            }
            return new Dictionary<string, object> { { "contacts", page }, { "has-more", after.Count > page.Count }, { "vid-offset", vidOffset }, { "time-offset", timeOffset } };
        }

        private static long LastModified(Dictionary<string, object> contact)
        {
            return long.Parse(Property(contact, "lastmodifieddate"));
        }

        private static string Property(Dictionary<string, object> contact, string name)
        {
            object property;
            if (!((Dictionary<string, object>)contact["properties"]).TryGetValue(name, out property))
                return null;
            return Convert.ToString(((Dictionary<string, object>)property)["value"]);
        }

        private static object Error(string category, string message)
        {
            return new Dictionary<string, object> { { "status", "error" }, { "category", category }, { "message", message } };
        }

        private void Send(HttpListenerResponse response, int status, object answer)
        {
            response.StatusCode = status;
            if (answer != null)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(json.Serialize(answer));
                response.ContentType = "application/json";
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            response.Close();
        }
    }
}
