/*
 * Stores user settings as name/value text in a single XML file under the roaming application-data
 * folder, as the SettingsProvider the settings class reads and writes through. GetPropertyValues
 * and SetPropertyValues each reload the whole file. Reads fall back to each property's
 * DefaultValue for names not in the file. Writes merge the given values into what is already
 * stored and then rewrite the file, so settings missing from the written collection keep their
 * stored values.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace CylaRio.GUI.Properties
{
    /// <summary>
    /// Hält die Einstellungen des Benutzers in einer XML-Datei im Roaming-Anwendungsdatenordner. Nicht gespeicherte
    /// Werte haben ihren DefaultSettingValue.
    /// </summary>
    public class TorderelSettingsProvider : SettingsProvider
    {
        public override string ApplicationName
        {
            get { return "CylaRio"; }
            // Assignments are ignored; the name stays fixed.
            set { }
        }

        public override string Name
        {
            get { return "TorderelSettingsProvider"; }
        }

        public override void Initialize(string name, NameValueCollection config)
        {
            // The name argument is dropped and the fixed Name is registered instead.
            base.Initialize(Name, config);
        }

        /// <summary>
        /// Die Datei wird bei jedem Zugriff neu bestimmt, damit ein geänderter Anwendungsdatenordner gilt.
        /// </summary>
        private static string FilePath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CylaRio", "user.config.xml"); }
        }

        private static Dictionary<string, string> Load()
        {
            if (!File.Exists(FilePath))
            {
                return new Dictionary<string, string>();
            }
            // Each setting element becomes one entry keyed by its name attribute; two elements
            // with the same name make ToDictionary throw, so the file must hold each name once.
            return XDocument.Load(FilePath).Root.Elements("setting")
                .ToDictionary(e => (string)e.Attribute("name"), e => e.Value);
        }

        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
        {
            Dictionary<string, string> saved = Load();
            SettingsPropertyValueCollection values = new SettingsPropertyValueCollection();
            foreach (SettingsProperty property in collection)
            {
                string value;
                SettingsPropertyValue propertyValue = new SettingsPropertyValue(property);
                // Values are handed back as serialized text for the settings base class to
                // deserialize; IsDirty false marks freshly loaded values as unchanged.
                propertyValue.SerializedValue = saved.TryGetValue(property.Name, out value) ? value : property.DefaultValue;
                propertyValue.IsDirty = false;
                values.Add(propertyValue);
            }
            return values;
        }

        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
        {
            Dictionary<string, string> saved = Load();
            foreach (SettingsPropertyValue value in collection)
            {
                // Convert.ToString turns a null serialized value into an empty string, which is
                // stored and later read back instead of the default.
                saved[value.Name] = Convert.ToString(value.SerializedValue);
            }
            // Needed on the first save, before the folder exists; if it already exists,
            // CreateDirectory does nothing.
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            new XDocument(new XElement("settings", saved.Select(s => new XElement("setting", new XAttribute("name", s.Key), s.Value)))).Save(FilePath);
        }
    }
}
