/*
 * Holds a shared configuration made of an address-book trust flag and a list of whitelisted email
 * addresses. It converts to and from XML through one reused XmlSerializer and the shared settings
 * in cdsXml. Each whitelist entry carries the address as element text and its integer flags as a
 * flags attribute. Both conversions swallow failures: writing yields an empty string, and reading
 * yields a default configuration.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using System.IO;

namespace cdscommon
{
    [XmlType("email")]
    public class WhiteListAddress
    {
        [XmlText]
        public string Email = String.Empty;

        [XmlAttribute("flags")]
        public int Flags = 0;

        public WhiteListAddress() { }
        public WhiteListAddress(string email, int flags)
        {
            Email = email;
            Flags = flags;
        }

        /// <summary>
        /// Case-insensitive match of an optional local part ending in @, then a host that starts
        /// with a letter or digit and continues with letters, digits, dots or hyphens, optionally
        /// ending in a 2 to 4 letter suffix. A bare host such as "example.com" therefore also
        /// passes.
        /// </summary>
        public static bool IsValid(string email)
        {
            string strRegex = @"^([A-Z0-9.!#$&'*+-/=?^_`{|}~]*@){0,1}[A-Z0-9]+[A-Z0-9.-]*(\.[A-Z]{2,4}){0,1}$";
            bool valid = System.Text.RegularExpressions.Regex.IsMatch(email, strRegex, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            return valid;
        }

        /// <summary>
        /// Applies exactly the same pattern as IsValid.
        /// </summary>
        public static bool IsValidAddress(string email)
        {
            string strRegex = @"^([A-Z0-9.!#$&'*+-/=?^_`{|}~]*@){0,1}[A-Z0-9]+[A-Z0-9.-]*(\.[A-Z]{2,4}){0,1}$";
            bool valid = System.Text.RegularExpressions.Regex.IsMatch(email, strRegex, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            return valid;
        }

        public static string ParseEmail(string s)
        {
            string email = String.Empty;

            char[] delm = { '<', '>', ' ' };
            string[] parts = s.Split(delm, StringSplitOptions.RemoveEmptyEntries);
            foreach (string e in parts)
            {
                if (e.Contains("@"))
                {
                    email = e.Trim();
                    break;
                }
            }

            return email;
        }

        public override string ToString()
        {
            return Email;
        }
    }

    [XmlType("configuration")]
    public class SharedConfiguration
    {
        private bool m_trustAddressBook = false;
        private List<WhiteListAddress> m_whitelist = new List<WhiteListAddress>();

        public SharedConfiguration() { }

        public string ToXmlString()
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                XmlWriter xw = XmlWriter.Create(sb, cdsXml.WriterSettings);
                SharedConfigurationSerializer.Instance.Serialize(xw, this);
                xw.Close();
                return sb.ToString();
            }
            catch
            { 
            }
            return String.Empty;
        }

        /// <summary>
        /// Any failure, including malformed XML, returns a new default configuration with trust off
        /// and an empty whitelist, so callers cannot tell bad input from defaults.
        /// </summary>
        public static SharedConfiguration FromXmlString(string xml)
        {
            try
            {
                XmlReader xr = XmlReader.Create(new StringReader(xml), cdsXml.ReaderSettings);
                SharedConfiguration sc = SharedConfigurationSerializer.Instance.Deserialize(xr);
                xr.Close();
                return sc;
            }
            catch (Exception)
            {
            }
            return new SharedConfiguration();
        }

        [XmlElement("trustAddressBook")]
        public bool TrustAddressBook
        {
            get { return m_trustAddressBook; }
            set { m_trustAddressBook = value;}
        }

        [XmlArray("WhiteList")]
        public List<WhiteListAddress> WhiteList
        {
            get { return m_whitelist; }
            set { m_whitelist = value; }
        }
    }

    public class SharedConfigurationSerializer : XmlSerializer
    {
        public SharedConfigurationSerializer() : base(typeof(SharedConfiguration)) {}

        public SharedConfiguration Deserialize(XmlReader reader)
        {
            return (SharedConfiguration)base.Deserialize(reader);
        }

        private static SharedConfigurationSerializer serializer;
        /// <summary>
        /// Created on first access and reused for every later serialization.
        /// </summary>
        public static SharedConfigurationSerializer Instance
        {
            get 
            {
                if (serializer == null) serializer = new SharedConfigurationSerializer();
                return serializer;
            }
        }
    }
}
