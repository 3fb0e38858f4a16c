/*
 * Carries the list of Identities for one profile, serialized through the data contract under the
 * "identities" key.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PelteVik.HubSpot.Structures
{
    [DataContract]
    public class IdentityProfile
    {
        private List<Identities> _identities;
        [DataMember(Name="identities")]
        public List<Identities> Identities
        {
            get { return _identities; }
            set { _identities = value; }
        }

        public IdentityProfile()
        {
            // Starts with an empty list, so Identities is non-null after construction.
            this.Identities = new List<Identities>();
        }
    }
}
