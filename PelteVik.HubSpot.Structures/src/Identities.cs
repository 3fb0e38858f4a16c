using System;
using System.Runtime.Serialization;

namespace PelteVik.HubSpot.Structures
{
    /// <summary>
    /// structure of all identities collected about a visitor
    /// </summary>
    /// <param name="type">type of identity</param>
    /// <param name="value">value of the identity</param>
    /// <param name="timestamp">timestamp of id capture</param>
    [DataContract]
    public class Identities
    {

        /// <summary>
        /// type of identity
        /// </summary>
        private string _type;
        /// <summary>
        /// Type and Value are left null when the JSON omits them.
        /// </summary>
        [DataMember(Name="type")]
        public string Type
        {
            get {return _type;}
            set {_type = value;}
        }

        /// <summary>
        /// value of the identity
        /// </summary>
        private string  _value;
        [DataMember(Name="value")]
        public string Value
        {
            get {return _value;}
            set {_value = value;}
        }

        /// <summary>
        /// timestamp of id capture
        /// </summary>
        private long _timestamp;
        /// <summary>
        /// This is stored as a long so large epoch-style counts fit. If the key is missing, it
        /// stays 0.
        /// </summary>
        [DataMember(Name="timestamp")]
        public long TimeStamp
        {
            get {return _timestamp;}
            set {_timestamp = value;}
        }

        /// <summary>
        /// An empty constructor keeps the type creatable in code; the deserializer does not call
        /// it.
        /// </summary>
        public Identities()
        {
        }
    }
}
