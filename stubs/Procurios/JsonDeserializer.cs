// Stand-in for the Procurios JSON decoder that PelteVik.HubSpot calls, which no package registry
// serves: it hands the parsing on to the framework's JavaScriptSerializer and gives JSON objects as
// Hashtable and arrays as ArrayList, as its callers cast them.
using System.Collections;
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace Procurios.Public
{
    public class JsonDeserializer
    {
        /// <summary>
        /// Parses a JSON text; objects become Hashtable, arrays ArrayList, and other values stay
        /// as the serializer reads them.
        /// </summary>
        public static object JsonDecode(string json)
        {
            return Convert(new JavaScriptSerializer().DeserializeObject(json));
        }

        private static object Convert(object value)
        {
            IDictionary<string, object> jsonObject = value as IDictionary<string, object>;
            if (jsonObject != null)
            {
                Hashtable table = new Hashtable();
                foreach (KeyValuePair<string, object> pair in jsonObject)
                    table[pair.Key] = Convert(pair.Value);
                return table;
            }
            object[] jsonArray = value as object[];
            if (jsonArray != null)
            {
                ArrayList list = new ArrayList();
                foreach (object item in jsonArray)
                    list.Add(Convert(item));
                return list;
            }
            return value;
        }
    }
}
