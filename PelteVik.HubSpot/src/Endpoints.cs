using System;

namespace PelteVik.HubSpot
{
    /// <summary>
    /// HubSpot's addresses and OAuth parameter names. The API root is the environment setting
    /// HUBSPOT_API_URL when it is set, and the app's OAuth values come from HUBSPOT_CLIENT_ID,
    /// HUBSPOT_CLIENT_SECRET and HUBSPOT_REDIRECT_URI.
    /// </summary>
    public class Endpoints
    {
        public static string API_URL
        {
            get
            {
                string url = Environment.GetEnvironmentVariable("HUBSPOT_API_URL");
                return String.IsNullOrEmpty(url) ? "https://api.hubapi.com" : url.TrimEnd('/');
            }
        }

        /// <summary>
        /// the OAuth token endpoint
        /// </summary>
        public static string BASE_URL { get { return API_URL + "/oauth/v1/token"; } }
        public static string FORMS_BASE { get { return API_URL + "/forms/v2"; } }
        public const string GET_ALL_FORMS = "/forms";

        public const string AUTHORIZATION_HEADER = "Authorization";
        public const string BEARER_HEADER = "Bearer ";

        public const string GRANT_TYPE_PARAM = "grant_type";
        public const string GRANT_TYPE_REFRESH = "refresh_token";
        public const string CLIENTID = "client_id";
        public const string CLIENT_SECRET = "client_secret";
        public const string REDIRECT_URI = "redirect_uri";

        public static string OAUTH_CLIENT_ID { get { return Environment.GetEnvironmentVariable("HUBSPOT_CLIENT_ID"); } }
        public static string OAUTH_CLIENT_SECRET { get { return Environment.GetEnvironmentVariable("HUBSPOT_CLIENT_SECRET"); } }
        public static string OAUTH_REDIRECT_URI { get { return Environment.GetEnvironmentVariable("HUBSPOT_REDIRECT_URI"); } }
    }
}
