using System.Collections.Generic;

namespace PelteVik.HubSpot.Structures
{
    ///////////////////////////////////////////////////////////
    //  Used to collect all form fields and store properties
    //      fieldName, FieldValue, dataType, & fieldType
    ///////////////////////////////////////////////////////////
    public class ContactPropertyList
    {

        /// <summary>
        /// The items are kept in insertion order, and duplicate property names are not prevented.
        /// </summary>
        private List<PropertyValuePair> _properties;
        public List<PropertyValuePair> properties
        {
            get { return _properties; }
            set { _properties = value; }
        }

        public ContactPropertyList()
        {
            // The list starts empty so fields can be appended while a form is collected.
            properties = new List<PropertyValuePair>();
        }
    }
}
