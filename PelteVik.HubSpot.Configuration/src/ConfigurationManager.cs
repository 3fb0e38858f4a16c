/*
 * Keeps the program's settings in one XML file whose path is fixed when the object is built. The
 * constructor writes a default file when none exists. LoadConfiguration streams that file into a
 * new HSConfigurationItem, and SaveConfiguration rewrites the whole file from an item. Both sides
 * share one format: Setting elements keyed by a Type attribute, a FormsList Setting holding
 * MappedForm elements with FormProperty children, and a ContactPropertyMapping Setting holding
 * ContactProperty children. Each field pair is stored as key~value text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using PelteVik.HubSpot.Structures;

namespace PelteVik.HubSpot.Configuration
{
    public class ConfigurationManager
    {
        private string m_sConfigFile;
        /// <summary>
        /// Item built by the latest load. The constructor and each LoadConfiguration call replace
        /// it, and a successful load returns this same instance.
        /// </summary>
        private HSConfigurationItem m_HSConfigurationItem;
        /// <summary>
        /// Path as passed to the constructor; only setPathToConfigFile reads it.
        /// </summary>
        private string m_sAppDataPath;

        public ConfigurationManager(string appDataPath)
        {
            m_sAppDataPath = appDataPath;
            // Must run before the File.Exists check below, because that check and the writer both
            // use m_sConfigFile.
            setPathToConfigFile();
            m_HSConfigurationItem = new HSConfigurationItem();
            // An existing file is left as it is, even if it lacks settings; only a missing file
            // gets the defaults.
            if (! File.Exists(m_sConfigFile))
            {
                // The default file holds nine Setting elements and no Code, FormsList or
                // ContactPropertyMapping entries, so a first load gives an empty form list and an
                // empty contact map. Empty values read back as empty strings.
                XmlTextWriter writer = new XmlTextWriter(m_sConfigFile, System.Text.Encoding.UTF8);
                writer.Formatting = Formatting.Indented;
                writer.WriteStartDocument();
                writer.WriteComment("PelteVik LLC HubSpot Integration Client Settings, generated on ");
                writer.WriteStartElement("Configuration");
                writer.WriteStartElement("Setting");
                writer.WriteAttributeString("Type", "ActDatabasePath");
                writer.WriteValue("");
                writer.WriteEndElement();
                writer.WriteStartElement("Setting");
                writer.WriteAttributeString("Type", "UserName");
                writer.WriteValue("");
                writer.WriteEndElement();
                writer.WriteStartElement("Setting");
                writer.WriteAttributeString("Type", "Password");
                writer.WriteValue("");
                writer.WriteEndElement();
                writer.WriteStartElement("Setting");
                writer.WriteAttributeString("Type", "QueryFrequency");
                // Read back with ReadElementContentAsInt, so this element must hold integer text.
                writer.WriteValue(5);
                writer.WriteEndElement();
                writer.WriteStartElement("Setting");
                writer.WriteAttributeString("Type", "AccessToken");
                writer.WriteValue("");
                writer.WriteEndElement();
                writer.WriteStartElement("Setting");
                writer.WriteAttributeString("Type", "RefreshToken");
                writer.WriteValue("");
                writer.WriteEndElement();
                writer.WriteStartElement("Setting");
                writer.WriteAttributeString("Type", "MarkAsCustomerBasedOnID");
                // Written as the XML boolean text false, which ReadElementContentAsBoolean
                // accepts.
                writer.WriteValue(false);
                writer.WriteEndElement();
                writer.WriteStartElement("Setting");
                writer.WriteAttributeString("Type", "CloseWhenIDContains");
                writer.WriteValue("");
                writer.WriteEndElement();
                writer.WriteStartElement("Setting");
                writer.WriteAttributeString("Type", "ServiceLastRun");
                writer.WriteValue("");
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Flush();
                writer.Close();
            }
        }

        private void setPathToConfigFile()
        {
            // The file path is the given path lowercased, so "C:\My Data\Cfg.xml" becomes
            // "c:\my data\cfg.xml". The loader and saver both use this derived path, never the
            // original.
            m_sConfigFile = m_sAppDataPath.ToLower();
        }
        /// <summary>
        /// Matches elements by name and Type attribute rather than by position, so the order of
        /// Settings does not matter. Unknown Type values and unknown elements are passed over, but
        /// the loop still visits their children.
        /// </summary>
        public HSConfigurationItem LoadConfiguration()
        {
            XmlReader reader;
            List<MappedForm> mfList;
            MappedForm mf, contactMap;
            string strLastRun;
            DateTime dtLastRunDate;
            string[] strings;
            string[] values;

            m_HSConfigurationItem = new HSConfigurationItem();
            // Opened outside the try, so a missing or unreadable file throws straight to the
            // caller.
            reader = XmlReader.Create(m_sConfigFile);
            mfList = new List<MappedForm>();
            // mf gathers one form's properties until its MappedForm end tag, while contactMap
            // gathers every ContactProperty pair in the file.
            mf = new MappedForm();
            contactMap = new MappedForm();

            try
            {
                while (reader.Read())
                {
                    // Each ReadElementContentAs call consumes the whole element and leaves the
                    // reader on the node after it. The later checks in this same pass therefore
                    // test that following node, not the matched one.
                    if (reader.HasAttributes && reader.NodeType == XmlNodeType.Element && reader.Name == "Setting")
                    {
                        if (reader.GetAttribute("Type") == "ActDatabasePath")
                            m_HSConfigurationItem.ActDatabasePath = reader.ReadElementContentAsString();
                        if (reader.GetAttribute("Type") == "UserName")
                            m_HSConfigurationItem.UserName = reader.ReadElementContentAsString();
                        if (reader.GetAttribute("Type") == "Password")
                            m_HSConfigurationItem.Password = reader.ReadElementContentAsString();
                        if (reader.GetAttribute("Type") == "QueryFrequency")
                            m_HSConfigurationItem.QueryFrequency = reader.ReadElementContentAsInt();
                        // Only SaveConfiguration writes a Code setting. Without it, the property
                        // keeps the value a new item starts with.
                        if (reader.GetAttribute("Type") == "Code")
                            m_HSConfigurationItem.Code = reader.ReadElementContentAsString();
                        if (reader.GetAttribute("Type") == "AccessToken")
                            m_HSConfigurationItem.AccessToken = reader.ReadElementContentAsString();
                        if (reader.GetAttribute("Type") == "RefreshToken")
                            m_HSConfigurationItem.RefreshToken = reader.ReadElementContentAsString();
                        if (reader.GetAttribute("Type") == "MarkAsCustomerBasedOnID")
                            m_HSConfigurationItem.MarkAsCustomerBasedOnID = reader.ReadElementContentAsBoolean();
                        if (reader.GetAttribute("Type") == "CloseWhenIDContains")
                            m_HSConfigurationItem.CloseWhenIDContains = reader.ReadElementContentAsString();
                        if (reader.GetAttribute("Type") == "ServiceLastRun")
                        {
                            strLastRun = reader.ReadElementContentAsString();
                            // Blank or whitespace text, as in the default file, maps to
                            // default(DateTime) and never reaches DateTime.Parse, which would
                            // throw on it. Parse uses the current culture, as does the ToString
                            // call used when saving.
                            if (strLastRun.Trim() == "")
                                dtLastRunDate = default(DateTime);
                            else
                                dtLastRunDate = DateTime.Parse(strLastRun);
                            m_HSConfigurationItem.ServiceLastRun = dtLastRunDate;
                        }
                    }
                    // The FormsList Setting matches none of the Types above. Its MappedForm
                    // children are still reached because the loop keeps reading into them.
                    if (reader.HasAttributes && reader.NodeType == XmlNodeType.Element && reader.Name == "FormProperty")
                    {
                        if (reader.GetAttribute("Type") == "Name")
                            mf.Name = reader.ReadElementContentAsString();
                        if (reader.GetAttribute("Type") == "guid")
                            mf.guid = reader.ReadElementContentAsString();
                        if (reader.GetAttribute("Type") == "PropertyMap")
                        {
                            // A value like "email~Email" splits into "email" and "Email". Text
                            // without a tilde gives one piece, so strings[1] throws. Pieces after
                            // the second are ignored.
                            strings = reader.ReadElementContentAsString().Split(new char[] { '~' });
                            mf.FieldNames.Add(strings[0], strings[1]);
                        }
                    }
                    // End tags never carry attributes, so the HasAttributes test always passes
                    // here. The Type attribute on the MappedForm start tag is never read; the form
                    // name comes from its Name FormProperty.
                    if (!reader.HasAttributes && reader.NodeType == XmlNodeType.EndElement && reader.Name == "MappedForm")
                    {
                        mfList.Add(mf);
                        // A new instance is needed because the finished one now sits in mfList.
                        mf = new MappedForm();
                    }
                    // A complete load returns only here, at the Configuration end tag. Reaching
                    // the end of the file without it gives an empty item instead; an exception
                    // reaches the caller.
                    if (!reader.HasAttributes && reader.NodeType == XmlNodeType.EndElement && reader.Name == "Configuration")
                    {
                        reader.Close();
                        m_HSConfigurationItem.FormsList = mfList;
                        m_HSConfigurationItem.ContactPropertiesList = contactMap;
                        return m_HSConfigurationItem;
                    }
                    // ContactProperty pairs use the same key~value split as form PropertyMap
                    // entries, with the same throw when the tilde is missing.
                    if (reader.HasAttributes && reader.NodeType == XmlNodeType.Element && reader.Name == "ContactProperty")
                    {
                        if (reader.GetAttribute("Type") == "PropertyMap")
                        {
                            values = reader.ReadElementContentAsString().Split(new char[] { '~' });
                            contactMap.FieldNames.Add(values[0], values[1]);
                        }
                    }
                }
            }
            catch
            { reader.Close(); throw; }
            reader.Close();
            // Reached after a file with no Configuration end tag. The caller gets a new item, not
            // the partly filled one.
            return new HSConfigurationItem();
        }
        /// <summary>
        /// Rewrites the whole file from configuration, overwriting what was there. Each form
        /// becomes a MappedForm element holding Name, guid and one PropertyMap child per field
        /// pair, and contact pairs go under ContactPropertyMapping. Any exception, including one
        /// from a null FormsList or ContactPropertiesList, is caught and dropped, so the caller
        /// gets no sign of failure.
        /// </summary>
        public void SaveConfiguration(HSConfigurationItem configuration)
        {
            try
            {
                XmlTextWriter writer = new XmlTextWriter(m_sConfigFile, System.Text.Encoding.UTF8);
                writer.Formatting = Formatting.Indented;
                writer.WriteStartDocument();
                writer.WriteComment("PelteVik LLC HubSpot Integration Client Settings, generated on ");
                writer.WriteStartElement("Configuration");
                writer.WriteStartElement("Setting");
                writer.WriteAttributeString("Type", "ActDatabasePath");
                writer.WriteValue(configuration.ActDatabasePath);
                writer.WriteEndElement();
                writer.WriteStartElement("Setting");
                writer.WriteAttributeString("Type", "UserName");
                writer.WriteValue(configuration.UserName);
                writer.WriteEndElement();
                writer.WriteStartElement("Setting");
                writer.WriteAttributeString("Type", "Password");
                writer.WriteValue(configuration.Password);
                writer.WriteEndElement();
                writer.WriteStartElement("Setting");
                writer.WriteAttributeString("Type", "QueryFrequency");
                writer.WriteValue(configuration.QueryFrequency);
                writer.WriteEndElement();
                writer.WriteStartElement("Setting");
                writer.WriteAttributeString("Type", "Code");
                writer.WriteValue(configuration.Code);
                writer.WriteEndElement();
                writer.WriteStartElement("Setting");
                writer.WriteAttributeString("Type", "AccessToken");
                writer.WriteValue(configuration.AccessToken);
                writer.WriteEndElement();
                writer.WriteStartElement("Setting");
                writer.WriteAttributeString("Type", "RefreshToken");
                writer.WriteValue(configuration.RefreshToken);
                writer.WriteEndElement();
                writer.WriteStartElement("Setting");
                writer.WriteAttributeString("Type", "MarkAsCustomerBasedOnID");
                writer.WriteValue(configuration.MarkAsCustomerBasedOnID);
                writer.WriteEndElement();
                writer.WriteStartElement("Setting");
                writer.WriteAttributeString("Type", "CloseWhenIDContains");
                writer.WriteValue(configuration.CloseWhenIDContains);
                writer.WriteEndElement();
                writer.WriteStartElement("Setting");
                writer.WriteAttributeString("Type", "ServiceLastRun");
                // Stored as culture-formatted text. A default(DateTime) is written as a date
                // string, not left blank, so on load it goes through DateTime.Parse.
                writer.WriteValue(configuration.ServiceLastRun.ToString());
                writer.WriteEndElement();
                writer.WriteStartElement("Setting");
                writer.WriteAttributeString("Type", "FormsList");
                foreach (MappedForm form in configuration.FormsList)
                {
                    writer.WriteStartElement("MappedForm");
                    // Repeats the form name; the loader ignores this attribute.
                    writer.WriteAttributeString("Type", form.Name);
                    writer.WriteStartElement("FormProperty");
                    writer.WriteAttributeString("Type", "Name");
                    writer.WriteValue(form.Name);
                    writer.WriteEndElement();
                    writer.WriteStartElement("FormProperty");
                    writer.WriteAttributeString("Type", "guid");
                    writer.WriteValue(form.guid);
                    writer.WriteEndElement();
                    foreach (KeyValuePair<string,string> formPair in form.FieldNames)
                    {
                        writer.WriteStartElement("FormProperty");
                        writer.WriteAttributeString("Type", "PropertyMap");
                        // The loader splits this text at tildes and keeps only the first two
                        // pieces, so a tilde inside a key or value changes what reads back.
                        writer.WriteValue(formPair.Key + "~" + formPair.Value);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.WriteStartElement("Setting");
                writer.WriteAttributeString("Type", "ContactPropertyMapping");
                foreach (KeyValuePair<string, string> contactOverWritePair in configuration.ContactPropertiesList.FieldNames)
                {
                    writer.WriteStartElement("ContactProperty");
                    writer.WriteAttributeString("Type", "PropertyMap");
                    writer.WriteValue(contactOverWritePair.Key + "~" + contactOverWritePair.Value);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                // Closes Configuration; the loader hands back its filled item only after reading
                // this end tag.
                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Flush();
                writer.Close();
            }
            catch
            {}
        }
    }
}
