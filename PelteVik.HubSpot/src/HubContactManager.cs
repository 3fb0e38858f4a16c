/*
 * Wraps HubSpot's contact REST endpoints: lists contact property definitions, pages through
 * recently updated contacts, fetches one contact by email, and sets a contact's lifecycle stage to
 * customer. Each request first calls HubSpotConnect.GetNewToken, directly or through
 * GetContactByEmail. It then reads the access token from configuration at the path RegistryManager
 * returns and sends it as a Bearer header. Contact responses are parsed twice:
 * DataContractJsonSerializer fills the typed object, then a Procurios JsonDecode pass copies each
 * property's "value" into its Properties. Failures are written to the Event Log or Logger and
 * returned as false, null or an empty or partial result, not thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.IO;
using System.Net;
using PelteVik.HubSpot.Configuration;
using PelteVik.HubSpot.Structures;
using System.Web.Script.Serialization;
using System.Runtime.Serialization.Json;
using PelteVik.Utilities;
using System.Net.Http;

namespace PelteVik.HubSpot
{
  
   public class HubContactManager
   {
       /// <summary>
       /// Only GetRecentContacts reads this instance; the other methods build a fresh
       /// ConfigurationManager for each call.
       /// </summary>
       private ConfigurationManager configurationManager;

        public HubContactManager()
        {
            configurationManager = new ConfigurationManager(RegistryManager.GetPadFilePath());
        }


        /// <summary>
        /// Appends one property name/value pair to the list and returns the same list.
        /// </summary>
        private ContactPropertyList SetContactPropCustomer(ContactPropertyList propertyList, String propertyName = "lifecyclestage", String propertyValue = "customer")
        {
            // Adds a blank pair and then fills the last element. Nothing checks for an existing
            // entry with the same name, so each call adds one more pair.
            propertyList.properties.Add(new PropertyValuePair());
            propertyList.properties[propertyList.properties.Count - 1].property = propertyName;
            propertyList.properties[propertyList.properties.Count - 1].value = propertyValue;
            return propertyList;
        }


        /// <summary>
        /// Returns false when no contact matches the email or when any step of the update throws.
        /// Returns true once the response has been read without an exception.
        /// </summary>
        public bool SetContactAsCustomer(String email)
        {  
            String contactVidString = "";
            ContactPropertyList contactAssignments = new ContactPropertyList();
            // GetContactByEmail refreshes the token itself, so the configuration read below comes
            // after that refresh.
            contacts contactPair = GetContactByEmail(email);
            String api_key;

            if (contactPair == null)
            {
                return false;
            }
            contactAssignments = SetContactPropCustomer(contactAssignments, "lifecyclestage", "customer");
            contactVidString = contactPair.VID;
            api_key = new ConfigurationManager(RegistryManager.GetPadFilePath()).LoadConfiguration().AccessToken;
            // This second call adds an identical pair, so the serialized "properties" array holds
            // the lifecyclestage/customer entry twice.
            contactAssignments = SetContactPropCustomer(contactAssignments, "lifecyclestage", "customer");

            try{
                // The contact is addressed by its VID from the lookup, not by email, e.g.
                // ".../contacts/v1/contact/vid/501/profile".
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Endpoints.API_URL + "/contacts/v1/contact/vid/" + contactVidString + "/profile");
                request.ContentType = "application/json";
                request.Method = "POST";
                request.Headers.Add(HttpRequestHeader.Authorization, "Bearer " + api_key);
                using (var streamWriter = new StreamWriter(request.GetRequestStream()))
                {
                    // JavaScriptSerializer uses the member names as they are, giving a body shaped
                    // like {"properties":[{"property":"lifecyclestage","value":"customer"}]}.
                    String json = new JavaScriptSerializer().Serialize(contactAssignments);
                    streamWriter.Write(json);
                    streamWriter.Flush();
                    // The request body must be complete before GetResponse is called; closing the
                    // writer also closes the request stream.
                    streamWriter.Close();
                    // HttpWebRequest.GetResponse throws WebException for error status codes, so a
                    // rejected update lands in the catch block and yields false.
                    var httpResponse = (HttpWebResponse)request.GetResponse();
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        string result = streamReader.ReadToEnd();
                    }
                }
                return true;
            }catch(Exception ex)
            {
                // Logs the email and the exception message under a fixed source name; control then
                // falls through to return false.
                using (EventLog log = new EventLog())
                {
                    log.Source = "HTHubSpotConnector";
                    log.WriteEntry("Failed to update contact: " + email + " error was: " + ex.Message, EventLogEntryType.Error);
                }
            }
            return false;
        }


        /// <summary>
        /// Returns the list parsed from a JSON array of property definitions. If the request or
        /// parsing throws, the error is logged and the empty list created below is returned.
        /// </summary>
        public List<HubSpotFieldProperties> GetAllContactProperties()
        {
            HubSpotConnect hConn = new HubSpotConnect();
            // The boolean result is ignored here; the request goes ahead with whatever token
            // configuration holds.
            hConn.GetNewToken();
            Logger iLog = Logger.GetInstance();
            List<HubSpotFieldProperties> pfList = new List<HubSpotFieldProperties>();
            try
            {
                HSConfigurationItem config = new ConfigurationManager(RegistryManager.GetPadFilePath()).LoadConfiguration();
                HttpClient client = new HttpClient();
                HttpRequestMessage httpRequestMessage = new HttpRequestMessage(HttpMethod.Get, Endpoints.API_URL + @"/properties/v1/contacts/properties");
                httpRequestMessage.Headers.Add("Authorization", "Bearer " + config.AccessToken);
                // Blocks on the async call via Result. The status code is never checked, so any
                // response body goes to the deserializer.
                HttpResponseMessage hrm = client.SendAsync(httpRequestMessage).Result;
                JavaScriptSerializer jsserializer = new JavaScriptSerializer();
                Stream fcstream = hrm.Content.ReadAsStreamAsync().Result;
                String propertiesJson = new StreamReader(fcstream, System.Text.Encoding.UTF8).ReadToEnd();
                pfList = jsserializer.Deserialize<List<HubSpotFieldProperties>>(propertiesJson);
                iLog.Write("Found " + pfList.Count.ToString() + " contact properties.");
            }
            catch (Exception e)
            {
                iLog.LogError("Failed obtaining FormResultsCollection: " + e.Message);
            }

            return pfList;
        }

        /// <summary>
        /// A zero offset or since leaves that query parameter out. For example, offset=1234 and
        /// since=0 give ".../recent?count=50&amp;vidOffset=1234". Returns null only when the token
        /// refresh reports failure.
        /// </summary>
        public ContactList GetRecentContacts(long offset = 0, long since = 0)
        {
            HSConfigurationItem hsConfigData;
            String api_key;
            ContactList returned;

            if (!((new HubSpotConnect()).GetNewToken()))
            {
                using (EventLog log = new EventLog())
                {
                    log.Source = "HTHubSpotConnector";
                    log.WriteEntry("Login failed", EventLogEntryType.Error);
                }
                return null;
            }
            hsConfigData = configurationManager.LoadConfiguration();
            api_key = hsConfigData.AccessToken;

            returned = new ContactList();
            try
            {
                String returnMessage = "";
                // The page size is fixed at 50 contacts per call; the caller pages by passing the
                // next vidOffset back in.
                String queryStringUrl = Endpoints.API_URL + @"/contacts/v1/lists/recently_updated/contacts/recent?count=" + 50.ToString();
                HttpClient client = new HttpClient();

                // Add parameters to the query
               
                if(offset != 0)
                {
                    queryStringUrl = queryStringUrl + @"&vidOffset=" + offset.ToString();
                }
                if(since != 0)
                {
                    queryStringUrl = queryStringUrl + @"&timeOffset=" + since.ToString();
                }

                HttpRequestMessage httpRequestMessage = new HttpRequestMessage(HttpMethod.Get, queryStringUrl);
                httpRequestMessage.Headers.Add("Authorization", "Bearer " + api_key);
                HttpResponseMessage hrm = client.SendAsync(httpRequestMessage).Result;
                Stream fcstream = hrm.Content.ReadAsStreamAsync().Result;

                returnMessage = new StreamReader(fcstream, System.Text.Encoding.UTF8).ReadToEnd();
                // Turns the text into UTF-16LE bytes; DataContractJsonSerializer's JSON reader
                // detects that encoding from the stream.
                byte[] resByteArray = Encoding.Unicode.GetBytes(returnMessage);
                MemoryStream ms = new MemoryStream(resByteArray);
                DataContractJsonSerializer dataContractJsonSerializer = new DataContractJsonSerializer(typeof(ContactList));
                returned = (ContactList)dataContractJsonSerializer.ReadObject(ms);
                
                // This second, untyped parse is what supplies each contact's property values. The
                // loop below copies them into Properties.
                Hashtable jsonArrayTable = (Hashtable)Procurios.Public.JsonDeserializer.JsonDecode(returnMessage);
                // If the response has no "contacts" key, this is null and the loop throws. The
                // typed ContactList is then returned without any properties copied.
                ArrayList contactArray = (ArrayList)jsonArrayTable["contacts"];
                for (int i = 0; i < contactArray.Count; i++)
                {
                    // Raw and typed contacts are matched by position. This works because both
                    // parses read the same string in the same order.
                    var returnedContact = returned.Contacts[i];
                    Hashtable singleContact = (Hashtable)contactArray[i];
                    foreach (var prop in singleContact.Keys)
                    {
                        if (prop.ToString() == "properties")
                        {
                            Hashtable propTable = (Hashtable)singleContact[prop];
                            foreach (var innerProp in propTable.Keys)
                            {
                                String propKey = "";
                                String propValue = "";

                                propKey = innerProp.ToString();

                                // Each property entry is an object and only its "value" field is
                                // kept; a null value is kept as an empty string.
                                propValue = Convert.ToString(((Hashtable)propTable[innerProp])["value"]);

                                returnedContact.Properties.Add(propKey, propValue);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged. The returned list is whatever was built
                // before the failure: empty if ReadObject never finished, or typed data with
                // partly copied properties.
                using (EventLog log2 = new EventLog())
                {
                    log2.Source = "HTHubSpotConnector";
                    log2.WriteEntry(ex.Message, EventLogEntryType.Error);
                }
            }

            return returned;
        }

        /// <summary>
        /// Returns the contact filled from "/contacts/v1/contact/email/{email}/profile", with
        /// Properties holding each property's value. Returns null if any step throws.
        /// </summary>
        public contacts GetContactByEmail(String email)
        {
            // Unlike GetRecentContacts, a failed refresh here does not stop the request.
            new HubSpotConnect().GetNewToken();
            Logger iLog = Logger.GetInstance();
            contacts returned = new contacts();

            try
            {
                var api_key = (new ConfigurationManager(RegistryManager.GetPadFilePath())).LoadConfiguration().AccessToken;
                String queryString = Endpoints.API_URL + @"/contacts/v1/contact/email/" + email + "/profile";

                HttpClient client = new HttpClient();
                HttpRequestMessage httpRequestMessage = new HttpRequestMessage(HttpMethod.Get, queryString);
                httpRequestMessage.Headers.Add("Authorization", "Bearer " + api_key);
                HttpResponseMessage hrm = client.SendAsync(httpRequestMessage).Result;
                Stream fcstream = hrm.Content.ReadAsStreamAsync().Result;

                string returnMessage = new StreamReader(fcstream, System.Text.Encoding.UTF8).ReadToEnd();
                byte[] resByteArray = Encoding.Unicode.GetBytes(returnMessage);
                MemoryStream ms = new MemoryStream(resByteArray);

                DataContractJsonSerializer dataContractJsonSerializer = new DataContractJsonSerializer(typeof(contacts));
                returned = (contacts)dataContractJsonSerializer.ReadObject(ms);

                Hashtable jsonArrayTable = (Hashtable)Procurios.Public.JsonDeserializer.JsonDecode(returnMessage);
                // A missing top-level "properties" object makes this null. The foreach then
                // throws, and the method logs the error and returns null instead of a partly built
                // contact.
                Hashtable propTable = (Hashtable)jsonArrayTable["properties"];
                foreach (var prop in propTable.Keys)
                {
                    String propKey = "";
                    String propValue = "";
                    propKey = prop.ToString();
                    // Only the "value" field of each property object is kept; a null value becomes
                    // an empty string.
                    propValue = Convert.ToString(((Hashtable)propTable[prop])["value"]);

                    returned.Properties.Add(propKey, propValue);
                }
                return returned;
            }
            catch (Exception e)
            { iLog.LogError("Failed obtaining Contact By Email: " + e.Message); }
            return null;
        }

    }
}
