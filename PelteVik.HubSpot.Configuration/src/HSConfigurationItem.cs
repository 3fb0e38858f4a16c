/*
 * Carries every service setting as a plain property over its own backing field, with no checks or
 * conversions, so whatever a caller or loader assigns is kept as given. The constructor creates
 * the form list and the contact property map. The other members start at their type defaults (null
 * strings, zero, false, DateTime.MinValue) until they are set. Program and the tests get an
 * instance from ConfigurationManager.LoadConfiguration, change a token and pass it back to
 * SaveConfiguration before creating HubSpotConnect.
 */
using System;
using System.Collections.Generic;

using PelteVik.HubSpot.Structures;

namespace PelteVik.HubSpot.Configuration
{
    /// <summary>
    /// The service settings that ConfigurationManager loads from and saves to the settings file.
    /// </summary>
    public class HSConfigurationItem
    {
        private string _actDatabasePath;
        public string ActDatabasePath
        {
            get { return _actDatabasePath; }
            set { _actDatabasePath = value; }
        }

        private string _userName;
        public string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }

        /// <summary>
        /// stored as PasswordFunctions encodes it
        /// </summary>
        private string _password;
        /// <summary>
        /// The property encodes nothing itself. Callers store the output of
        /// PasswordFunctions.EncryptPassword and get the plain text back through
        /// PasswordFunctions.DecyrptPassword.
        /// </summary>
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        /// <summary>
        /// minutes between two runs of the service
        /// </summary>
        private int _queryFrequency;
        /// <summary>
        /// There is no range check, so zero or a negative count is stored as given.
        /// </summary>
        public int QueryFrequency
        {
            get { return _queryFrequency; }
            set { _queryFrequency = value; }
        }

        private string _code;
        public string Code
        {
            get { return _code; }
            set { _code = value; }
        }

        /// <summary>
        /// The tests show that a successful GetNewToken writes a new value here to the settings
        /// file, while a rejected refresh leaves this value and RefreshToken as they were.
        /// </summary>
        private string _accessToken;
        public string AccessToken
        {
            get { return _accessToken; }
            set { _accessToken = value; }
        }

        private string _refreshToken;
        public string RefreshToken
        {
            get { return _refreshToken; }
            set { _refreshToken = value; }
        }

        private bool _markAsCustomerBasedOnID;
        public bool MarkAsCustomerBasedOnID
        {
            get { return _markAsCustomerBasedOnID; }
            set { _markAsCustomerBasedOnID = value; }
        }

        private string _closeWhenIDContains;
        public string CloseWhenIDContains
        {
            get { return _closeWhenIDContains; }
            set { _closeWhenIDContains = value; }
        }

        private DateTime _serviceLastRun;
        public DateTime ServiceLastRun
        {
            get { return _serviceLastRun; }
            set { _serviceLastRun = value; }
        }

        /// <summary>
        /// forms whose fields are mapped
        /// </summary>
        private List<MappedForm> _formsList;
        public List<MappedForm> FormsList
        {
            get { return _formsList; }
            set { _formsList = value; }
        }

        /// <summary>
        /// contact property map, kept as the field names of one MappedForm
        /// </summary>
        private MappedForm _contactPropertiesList;
        public MappedForm ContactPropertiesList
        {
            get { return _contactPropertiesList; }
            set { _contactPropertiesList = value; }
        }

        /// <summary>
        /// Both collections exist from the start, so callers can add forms and field names without
        /// null checks; assigning null through the setters undoes that.
        /// </summary>
        public HSConfigurationItem()
        {
            FormsList = new List<MappedForm>();
            ContactPropertiesList = new MappedForm();
        }
    }
}
