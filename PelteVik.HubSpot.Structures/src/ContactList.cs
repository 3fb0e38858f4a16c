/*
 * Maps one page of the recently updated contacts reply onto properties, each DataMember name
 * giving the hyphenated JSON key it reads.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PelteVik.HubSpot.Structures
{
    /// <summary>
    /// One page of recently updated contacts; VidOffset and TimeOffset are passed back to get the
    /// next page while HasMore holds.
    /// </summary>
    [DataContract]
    public class ContactList
    {
        private List<contacts> _contacts;
        [DataMember(Name="contacts")]
        public List<contacts> Contacts
        {
            get { return _contacts; }
            set { _contacts = value; }
        }

        private bool _hasMore;
        [DataMember(Name="has-more")]
        public bool HasMore
        {
            get { return _hasMore; }
            set { _hasMore = value; }
        }

        private long _vidOffset;
        [DataMember(Name="vid-offset")]
        public long VidOffset
        {
            get { return _vidOffset; }
            set { _vidOffset = value; }
        }

        private long _timeOffset;
        [DataMember(Name="time-offset")]
        public long TimeOffset
        {
            get { return _timeOffset; }
            set { _timeOffset = value; }
        }

        public ContactList()
        {
            // DataContractSerializer creates objects without calling constructors, so this empty
            // list covers only pages built in code; a deserialized reply with no contacts key
            // leaves Contacts null.
            this.Contacts = new List<contacts>();
        }
    }
}
