using System;
using System.Collections.Generic;
using System.Linq;

namespace PelteVik.HubSpot.Structures
{
    /// <summary>
    /// model of form loaded from xml file containing mapping information
    /// </summary>
    public class MappedForm
    {
        private string _name = "";
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// collection of mapped fields names.  key is current field on
        /// form and value is field name to map to.
        /// </summary>
        private Dictionary<string, string> _fieldNames = null;

        /// <summary>
        /// The default comparer is case-sensitive, so field names must match exactly. Calling Add
        /// with a duplicate key throws, while the indexer overwrites the earlier entry.
        /// </summary>
        public Dictionary<string, string> FieldNames
        {
            get { return _fieldNames; }
            set { _fieldNames = value; }
        }

        /// <summary>
        /// guid of form being mapped
        /// </summary>
        private String _guid = "";
        public String guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

	    //constructor
        public MappedForm()
        {
            // Name and guid start as empty strings rather than null, so ToString and comparisons
            // never see null unless a caller sets it.
            Name = "";
            FieldNames = new Dictionary<string, string>();
            guid = "";
        }

	    // convert to string for internal use
	    public override string ToString()
	    {
            return Name;
	    }

    }
}
