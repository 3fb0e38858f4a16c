using System.Collections.Generic;

namespace PelteVik.HubSpot.Structures
{

    public class HubForm
    {
        public List<Fields> fields;         // list of all elements on form
        public string Name;                 // form name
        public string guid;                 // form guid

	    //constructor
        public HubForm()
        {
            // The list starts empty rather than null so callers can add fields right away without
            // a null check.
            fields = new List<Fields>();
        }

	    // convert to string for internal use
	    public override string ToString()
	    {
            // This returns null when Name was never set, so callers that display the form get no
            // text.
            return Name;
	    }


    }

}
