/*
 * Describes a menu tree that is read from and written to XML: each item carries its id, name,
 * separator and enabled flags and command as attributes, and nests child items under a MenuItems
 * element. FromXmlString and ToString convert a whole tree through one shared serializer instance.
 * SetCDSPlugin attaches a plugin, which is not serialised, to an item and all its descendants.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace cdscommon
{
    /// <summary>
    /// The attributes of a menu item.
    /// </summary>
    [XmlType("MenuItem")]
    public class cdsMenuItem
    {
        #region Constructors
        /// <summary>
        /// Empty Constructor for serialisation
        /// </summary>
        public cdsMenuItem() { }
        /// <summary>
        /// Constructor for Normal Items.
        /// </summary>
        public cdsMenuItem(string ID, string Name)
        {
            this.sID = ID;
            this.sName = Name;
        }

        #endregion

        #region Serialization Variables and Methods
        /// <summary>
        /// Attributes absent from the XML keep these initial values, e.g. &lt;MenuItem
        /// name="Open"/&gt; loads with id "-1", separator 0 and enabled 1.
        /// </summary>
        [XmlAttribute("id")]
        public string sID = "-1";
        [XmlAttribute("name")]
        public string sName = string.Empty;
        /// <summary>
        /// Flags are stored as integers; IsSeparator treats any non-zero value as true, so
        /// separator="2" also marks a separator.
        /// </summary>
        [XmlAttribute("separator")]
        public int _separator = 0;
        [XmlAttribute("enabled")]
        public int _enabled = 1;
        [XmlAttribute("command")]
        public string sCommand = string.Empty;
        [XmlArray("MenuItems")]
        public List<cdsMenuItem> Items = new List<cdsMenuItem>();

        public bool IsSeparator
        {
            get { return _separator != 0; }
        }

        #endregion

        [XmlIgnore]
        public ICDSPlugin Plugin
        {
            get { return _plugin; }
        }

        #region Methods

        /// <summary>
        /// Deserializes the specified XML string.
        /// </summary>
        /// <param name="sXML">The XML string.</param>
        public static cdsMenuItem FromXmlString(string sXML)
        {
            cdsMenuItem menu;

            try
            {
                // Null or empty input yields null, and so does any parse or deserialisation error,
                // after it is logged.
                if (!string.IsNullOrEmpty(sXML))
                {
                    XmlReader r = XmlReader.Create(new System.IO.StringReader(sXML), cdsXml.ReaderSettings);

                    menu = (cdsMenuItem)cdsMenuItemSerializer.Instance.Deserialize(r);

                    r.Close();
                    r = null;

                    return menu;
                }
            }
            catch (Exception ex)
            {
                cdslog.cdsout.LogError(ex);
                return null;
            }
            return null;
        }

        /// <summary>
        /// Gets the XML string.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder xmlString = new StringBuilder();

            // Serialisation errors are swallowed, so the result may be empty or hold only the XML
            // written before the failure.
            try
            {
                XmlWriter w = XmlWriter.Create(xmlString, cdsXml.WriterSettings);

                cdsMenuItemSerializer.Instance.Serialize(w, this);

                w.Close();
                w = null;
            }
            catch
            {
            }
            return xmlString.ToString();
        }

        /// <summary>
        /// Sets the CDS plugin.
        /// </summary>
        /// <param name="plugin">The plugin.</param>
        public void SetCDSPlugin(ICDSPlugin plugin)
        {
            this._plugin = plugin;
            // The plugin is set recursively on every child item, depth first.
            foreach (cdsMenuItem menu in this.Items)
            {
                menu.SetCDSPlugin(plugin);
            }
        }
        #endregion

        #region Fields
        private ICDSPlugin _plugin;
        #endregion
    }

    public class cdsMenuItemSerializer : XmlSerializer
    {
        public cdsMenuItemSerializer() : base(typeof(cdsMenuItem)) {}

        private static cdsMenuItemSerializer serializer;
        /// <summary>
        /// Created lazily on first use and then reused, so the serializer for cdsMenuItem is built
        /// once rather than on each call.
        /// </summary>
        public static cdsMenuItemSerializer Instance
        {
            get
            {
                if (serializer == null) serializer = new cdsMenuItemSerializer();
                return serializer;
            }
        }
    }
}
