using System.Runtime.Serialization;

namespace PelteVik.HubSpot.Structures
{
    /// <summary>
    /// One option of an enumeration property (select, radio or checkbox).
    /// </summary>
    [DataContract]
    public class PropertyOption
    {
        /// <summary>
        /// Human readable name of the option
        /// </summary>
        private string _label;
        [DataMember(Name="label")]
        public string Label
        {
            get { return _label; }
            set { _label = value; }
        }

        /// <summary>
        /// Internal value stored on the contact
        /// </summary>
        private string _value;
        [DataMember(Name="value")]
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }
}
