/*
 * Keeps named integer and yes/no values as text in one dictionary, which Load fills from an XML
 * file and Save writes back whole. Each typed GetValue reads through GetString and parses,
 * returning the caller's default when the name is absent or its text doesn't parse. SetValue only
 * changes memory, so a value reaches disk at the next Save.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using OpenHardwareMonitor.Hardware;

namespace OpenHardwareMonitor.GUI
{
    /// <summary>
    /// Named values kept as plain XML, one element a value:
    /// &lt;settings&gt;&lt;add key="name" value="value" /&gt;&lt;/settings&gt;.
    /// </summary>
    public class PersistentSettings : ISettings
    {
        private Dictionary<String, String> settings = new Dictionary<String, String>();

        /// <summary>
        /// A missing file is a first start, and leaves the settings empty.
        /// </summary>
        public void Load(String fileName)
        {
            if (!System.IO.File.Exists(fileName)) return;
            XmlDocument doc = new XmlDocument();
            doc.Load(fileName);
            // Matching add elements may sit at any depth under the root. Load merges into what is
            // already held, and a key repeated in the file keeps its last value.
            foreach (XmlElement node in doc.DocumentElement.GetElementsByTagName("add"))
            {
                // A missing attribute reads as an empty string, not null.
                settings[node.GetAttribute("key")] = node.GetAttribute("value");
            }
        }

        /// <summary>
        /// IOException and UnauthorizedAccessException reach the caller.
        /// </summary>
        public void Save(String fileName)
        {
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlElement root = doc.CreateElement("settings");
            doc.AppendChild(root);
            foreach (KeyValuePair<String, String> setting in settings)
            {
                XmlElement node = doc.CreateElement("add");
                node.SetAttribute("key", setting.Key);
                node.SetAttribute("value", setting.Value);
                root.AppendChild(node);
            }
            doc.Save(fileName);
        }

        public int GetValue(String name, int value)
        {
            int result;
            // An absent name gives null, which TryParse rejects, so both a stored "abc" and no
            // entry return value.
            return int.TryParse(GetString(name), out result) ? result : value;
        }

        public void SetValue(String name, int value)
        {
            settings[name] = value.ToString();
        }

        public Boolean GetValue(String name, Boolean value)
        {
            Boolean result;
            // Boolean.ToString writes True or False, and TryParse accepts either in any letter
            // case.
            return Boolean.TryParse(GetString(name), out result) ? result : value;
        }

        public void SetValue(String name, Boolean value)
        {
            settings[name] = value.ToString();
        }

        /// <summary>
        /// Null when the name is not stored.
        /// </summary>
        private String GetString(String name)
        {
            String value;
            settings.TryGetValue(name, out value);
            return value;
        }
    }
}
