namespace PelteVik.HubSpot.Structures
{
    /// <summary>
    /// One contact property and the value to give it, as the contact update body carries them;
    /// the lower case names are the JSON keys.
    /// </summary>
    public class PropertyValuePair
    {
        private string _property;
        public string property
        {
            get { return _property; }
            set { _property = value; }
        }

        private string _value;
        public string value
        {
            get { return _value; }
            set { _value = value; }
        }
    }
}
