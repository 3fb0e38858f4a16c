using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace PelteVik.HubSpot.Structures
{
    /// <summary>
    /// Complete structure of property definition as maintained in HubSpot
    /// to facilitate loading into an array
    /// </summary>
    [DataContract]
    public class HubSpotFieldProperties
    {

        /// <summary>
        /// Internal HubSpot name
        /// Used as the efective name
        /// </summary>
        private string _name;
        /// <summary>
        /// Members bind by their JSON key names, so the C# property names can differ from the wire
        /// format.
        /// </summary>
        [DataMember(Name="name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Human readable name
        /// Used as primary UI lookup
        /// </summary>
        private string _label;
        [DataMember(Name="label")]
        public string Label
        {
            get { return _label; }
            set { _label = value; }
        }

        /// <summary>
        /// Tooltip to tell the user what this property stores
        /// </summary>
        private string _description;
        [DataMember(Name="description")]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// The grouping of fields that are available within HubSpot (contactInformation, websiteInformation, ...)
        /// </summary>
        private string _groupName;
        [DataMember(Name="groupName")]
        public string GroupName
        {
            get { return _groupName; }
            set { _groupName = value; }
        }

        /// <summary>
        /// enumeration, string, date, or number 
        /// </summary>
        private string _type;
        [DataMember(Name="type")]
        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// text, date, file, number, select, radio, checkbox, single_checkbox, html, hs_territory, or calculation_equation
        /// </summary>
        private string _fieldType;
        [DataMember(Name="fieldType")]
        public string FieldType
        {
            get { return _fieldType; }
            set { _fieldType = value; }
        }

        /// <summary>
        /// Is the field available for use on a form
        /// </summary>
        private bool _isFormField;
        /// <summary>
        /// If the JSON omits this key, it stays false, which is the default for bool.
        /// </summary>
        [DataMember(Name="formField")]
        public bool IsFormField
        {
            get { return _isFormField; }
            set { _isFormField = value; }
        }

        /// <summary>
        /// The order in which the fields should be displayed within their group/categories
        /// </summary>
        private int _displayOrder;
        /// <summary>
        /// If the JSON omits this key, it stays 0, so a missing order cannot be told apart from an
        /// explicit 0.
        /// </summary>
        [DataMember(Name="displayOrder")]
        public int DisplayOrder
        {
            get { return _displayOrder; }
            set { _displayOrder = value; }
        }

        /// <summary>
        /// Are all contact records' values for this field excluded from being editable
        /// </summary>
        private bool _readOnlyValue;
        /// <summary>
        /// A missing key reads as false, so the value is treated as editable unless it is stated
        /// otherwise.
        /// </summary>
        [DataMember(Name="readOnlyValue")]
        public bool IsReadOnlyValue
        {
            get { return _readOnlyValue; }
            set { _readOnlyValue = value; }
        }

        /// <summary>
        /// Is the options structures excluded from being updated 
        /// </summary>
        private bool _readOnlyDefinition;
        /// <summary>
        /// A missing key reads as false, so the definition is treated as updatable unless it is
        /// stated otherwise.
        /// </summary>
        [DataMember(Name = "readOnlyDefinition")]
        public bool IsReadOnlyDefinition
        {
            get { return _readOnlyDefinition; }
            set { _readOnlyDefinition = value; }
        }

        /// <summary>
        /// Field not shown on form
        /// </summary>
        private bool _hidden;
        [DataMember(Name="hidden")]
        public bool IsHidden
        {
            get { return _hidden; }
            set { _hidden = value; }
        }

        /// <summary>
        /// The metadata fields of the field is not unable to be removed even if the field is no longer useable
        /// </summary>
        private bool _mutableDefinitionNotDeletable;
        [DataMember(Name="mutableDefinitionNotDeletable")]
        public bool IsMutableDefinitionNotDeletable
        {
            get { return _mutableDefinitionNotDeletable; }
            set { _mutableDefinitionNotDeletable = value; }
        }

        /// <summary>
        /// Field is on the favorite gallery of the fields in the associated object type
        /// </summary>
        private bool _favorited;
        [DataMember(Name="favorited")]
        public bool IsFavorited
        {
            get { return _favorited; }
            set { _favorited = value; }
        }

        /// <summary>
        /// The order the field appears within the favorites if the field is favorited
        /// </summary>
        private int _favoritedOrder;
        /// <summary>
        /// This only has meaning when IsFavorited is true; otherwise it is usually left at 0.
        /// </summary>
        [DataMember(Name="favoritedOrder")]
        public int FavoritedOrder
        {
            get { return _favoritedOrder; }
            set { _favoritedOrder = value; }
        }

        /// <summary>
        /// Is the field has a calculated value from a calculation equation
        /// </summary>
        private bool _calculated;
        [DataMember(Name="calculated")]
        public bool IsCalculated
        {
            get { return _calculated; }
            set { _calculated = value; }
        }

        /// <summary>
        /// Enumeration options for single and multiple checkboxes and select boxes
        /// </summary>
        private List<PropertyOption> _options;
        /// <summary>
        /// Data contract deserialization does not run the constructor, so this is null when the
        /// JSON has no "options" key. Check for null before iterating.
        /// </summary>
        [DataMember(Name="options")]
        public List<PropertyOption> Options
        {
            get { return _options; }
            set { _options = value; }
        }

        /// <summary>
        /// constructor to pre-instantiate sub-objects
        /// </summary>
        public HubSpotFieldProperties()
        {
            // The list starts empty only for objects built in code, not for deserialized ones.
            this.Options = new List<PropertyOption>();
        }

    }
}
