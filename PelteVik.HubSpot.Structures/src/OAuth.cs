/*
 * Holds the portal id, token lifetime, refresh token and access token as get/set properties with
 * no validation; unlike the data-contract types, it carries no serialization attributes.
 */
namespace PelteVik.HubSpot.Structures
{
    public class OAuth
    {
        private string _portal_id;
        public string portal_id
        {
            get { return _portal_id; }
            set { _portal_id = value; }
        }

        /// <summary>
        /// Stays zero until assigned; no unit is applied here.
        /// </summary>
        private int _expires_in;
        public int expires_in
        {
            get { return _expires_in; }
            set { _expires_in = value; }
        }

        private string _refresh_token;
        public string refresh_token
        {
            get { return _refresh_token; }
            set { _refresh_token = value; }
        }

        private string _access_token;
        public string access_token
        {
            get { return _access_token; }
            set { _access_token = value; }
        }
    }
}
