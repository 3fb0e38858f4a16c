using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PelteVik.HubSpot.Structures
{
    /// <summary>
    /// A contact profile as HubSpot returns it; Properties is filled by the caller from the same
    /// JSON, since each property there is an object of its own.
    /// </summary>
    [DataContract]
    public class contacts
    {
        /// <summary>
        /// HubSpot's id of the contact
        /// </summary>
        private string _vid;
        [DataMember(Name="vid")]
        public string VID
        {
            get { return _vid; }
            set { _vid = value; }
        }

        /// <summary>
        /// identities collected about the contact, one profile each
        /// </summary>
        private List<IdentityProfile> _identityProfiles;
        [DataMember(Name="identity-profiles")]
        public List<IdentityProfile> IdentityProfiles
        {
            get { return _identityProfiles; }
            set { _identityProfiles = value; }
        }

        /// <summary>
        /// property name and its value
        /// </summary>
        private Dictionary<string, string> _properties;
        public Dictionary<string, string> Properties
        {
            get { return _properties; }
            set { _properties = value; }
        }

        public contacts()
        {
            this.IdentityProfiles = new List<IdentityProfile>();
            this.Properties = new Dictionary<string, string>();
        }

        /// <summary>
        /// The serializer runs no constructor, so the dictionary the callers fill is made here.
        /// </summary>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            this.Properties = new Dictionary<string, string>();
        }
    }
}
