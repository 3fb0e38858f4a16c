using System;
using System.Collections.Generic; 
using System.IO;
using System.Text;
using System.Net.Http;
using PelteVik.HubSpot.Structures;
using PelteVik.HubSpot.Configuration;
using PelteVik.Utilities;
using System.Web.Script.Serialization;

namespace PelteVik.HubSpot
{
    /// <summary>
    /// Entry point that owns one contacts manager and one forms manager, created together at
    /// construction.
    /// </summary>
    public class HubSpotConnect
    {
        private Logger log;



        public HubContactManager Contacts;
        public HubFormsManager Forms;

        public HubSpotConnect()
        {
            log = Logger.GetInstance();
            Contacts = new HubContactManager();
            Forms = new HubFormsManager();
        }

        /// <summary>
        /// Exchanges the stored refresh token for new tokens and saves both; returns false when
        /// the server refuses the refresh or an exception is thrown.
        /// </summary>
        public bool GetNewToken()
        {
            try
            {
                ConfigurationManager config = new ConfigurationManager(RegistryManager.GetPadFilePath());
                HSConfigurationItem configItem = config.LoadConfiguration();


                List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();
                //See https://developers.hubspot.com/docs/api/working-with-oauth for more information on oAuth requests.
                parameters.Add(new KeyValuePair<string, string>(Endpoints.GRANT_TYPE_PARAM, Endpoints.GRANT_TYPE_REFRESH));
                parameters.Add(new KeyValuePair<string, string>(Endpoints.CLIENTID, Endpoints.OAUTH_CLIENT_ID));
                parameters.Add(new KeyValuePair<string, string>(Endpoints.CLIENT_SECRET, Endpoints.OAUTH_CLIENT_SECRET));
                parameters.Add(new KeyValuePair<string, string>(Endpoints.REDIRECT_URI, Endpoints.OAUTH_REDIRECT_URI));
                // The refresh-grant constant is reused as the parameter name that carries the
                // refresh token.
                parameters.Add(new KeyValuePair<string, string>(Endpoints.GRANT_TYPE_REFRESH, configItem.RefreshToken));

                
                HttpClient client = new HttpClient();
                // The token request posts to the base URL itself, not to a path under it.
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, Endpoints.BASE_URL);
                request.Content = new FormUrlEncodedContent(parameters);
                var response = client.SendAsync(request).Result;
                response.EnsureSuccessStatusCode();


                //We will now have valid responses if the request was successful.

                JavaScriptSerializer JSS = new JavaScriptSerializer();
                string allData = new StreamReader(response.Content.ReadAsStreamAsync().Result, Encoding.UTF8).ReadToEnd();
                OAuth responseData = JSS.Deserialize<OAuth>(allData);

                configItem.AccessToken = responseData.access_token;
                configItem.RefreshToken = responseData.refresh_token;

                // Saving after assignment means the next load returns the new tokens.
                config.SaveConfiguration(configItem);

                log.Write("Retrieving new acess token. . . 200 CODE");

                 
                // True means the server accepted the refresh and the save completed without an
                // exception.
                return true;


            }
            catch(Exception ex)
            {
                log.LogError("Unable to refresh access token: " + ex.Message);
            }
            return false;
        }

    }
}
