/*
 * Requests the forms list from the forms endpoint and returns it as a list of HubForm objects.
 * GetAllForms loads the saved configuration for the access token, sends an authorized GET, reads
 * the body as UTF-8 JSON and deserializes it; any exception is logged and shown to the user, and
 * null is returned instead.
 */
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
    public class HubFormsManager
    {
        public HubFormsManager()
        {
        }



        public List<HubForm> GetAllForms()
        {
            Logger log = Logger.GetInstance();
            try
            {
                
                //We need to load our current configuration, which will contain the CurrentAccount and AccessToken we'll be using for authentication during this session.
                ConfigurationManager config = new ConfigurationManager(RegistryManager.GetPadFilePath());
                HSConfigurationItem configItem = config.LoadConfiguration();

                //To set a header, use the SendAsync message with HttpRequestMessage Headers.
                HttpClient client = new HttpClient();
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, Endpoints.FORMS_BASE + Endpoints.GET_ALL_FORMS);
                
                // The header value is the bearer prefix joined to the stored access token; an
                // expired token is not refreshed here.
                request.Headers.Add(Endpoints.AUTHORIZATION_HEADER, Endpoints.BEARER_HEADER + configItem.AccessToken);
                
                var response = client.SendAsync(request).Result;


                JavaScriptSerializer JSS = new JavaScriptSerializer();
                string allData = new StreamReader(response.Content.ReadAsStreamAsync().Result, Encoding.UTF8).ReadToEnd();
                
                // A body that cannot be read as a list of HubForm throws here, sending control to
                // the catch block.
                List<HubForm> ret = JSS.Deserialize<List<HubForm>>(allData);
                log.Write("Retrieved " + ret.Count.ToString() + " forms.");

                return ret;
                
            }
            catch(Exception e)
            {
                log.LogAndPromptError("Error requesting all forms: " + e.Message);
            }
            // Reached only after an exception, so callers should treat null as failure.
            return null;
        }

    }
}
