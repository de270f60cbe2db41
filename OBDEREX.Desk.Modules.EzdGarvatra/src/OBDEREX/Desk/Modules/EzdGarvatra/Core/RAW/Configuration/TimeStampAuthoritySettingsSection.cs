/*
 * Defines a custom configuration section that holds a collection of time-stamp authority elements.
 * The collection is unnamed and marked as the default collection, so its entries sit directly
 * inside the section element. Each entry is keyed by its Name.
 */
using System.Configuration;
using System.Xml.XPath;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Configuration {

    public class TimeStampAuthoritySettingsCollection : ConfigurationElementCollection {

        protected override ConfigurationElement CreateNewElement() {
            return new TimeStampAuthoritySettingsElement();
        }

        protected override object GetElementKey(ConfigurationElement element) {
            // The key is the element's Name, so two entries with the same Name share one key.
            return ((TimeStampAuthoritySettingsElement)element).Name;
        }
    }

    public class TimeStampAuthoritySettingsSection : ConfigurationSection {

        [ConfigurationProperty("", IsRequired = true, IsDefaultCollection = true)]
        public TimeStampAuthoritySettingsCollection Instances {
            get { return (TimeStampAuthoritySettingsCollection)base[""]; }
            set { base[""] = value; }
        }
    }
}
