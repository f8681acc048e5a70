// Stand-in for the studio's RSG.Base.ConfigParser library, which can't be had here: only the
// members this program calls. The tools config is <RS_TOOLSROOT>/config.xml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.XPath;

namespace RSG.Base.ConfigParser
{
    /// <summary>
    /// Answers XPath queries on one XML file.
    /// </summary>
    public class ConfigCoreView
    {
        #region Member Data
        private XPathNavigator Navigator;
        #endregion // Member Data

        #region Constructor(s)
        public ConfigCoreView(String filename)
        {
            this.Navigator = new XPathDocument(filename).CreateNavigator();
        }
        #endregion // Constructor(s)

        #region Public Methods
        /// <summary>
        /// The first match as a bool; false when nothing matches.
        /// </summary>
        public bool query(String xpath, out bool value)
        {
            String text;
            value = false;
            return this.query(xpath, out text) && bool.TryParse(text, out value);
        }

        /// <summary>
        /// The first match's value; false, with an empty string, when nothing matches.
        /// </summary>
        public bool query(String xpath, out String value)
        {
            XPathNavigator node = this.Navigator.SelectSingleNode(xpath);
            value = (null == node) ? String.Empty : node.Value;
            return null != node;
        }

        /// <summary>
        /// Every match's value; false, with an empty list, when nothing matches.
        /// </summary>
        public bool query(String xpath, out List<String> values)
        {
            values = new List<String>();
            foreach (XPathNavigator node in this.Navigator.Select(xpath))
                values.Add(node.Value);
            return values.Count > 0;
        }
        #endregion // Public Methods
    } // ConfigCoreView

    /// <summary>
    /// One Perforce server of the tools config.
    /// </summary>
    public class ConfigPerforceInfo
    {
        #region Properties
        public String Name { get; set; }
        public String Server { get; set; }
        public String Username { get; set; }
        public String Workspace { get; set; }
        #endregion // Properties
    } // ConfigPerforceInfo

    /// <summary>
    /// The tools config of the tools root named by RS_TOOLSROOT.
    /// </summary>
    public class ConfigGameView
    {
        #region Properties
        public String ToolsRootDir { get; private set; }
        public ConfigCoreView ConfigCoreView { get; private set; }
        public List<String> MaxVariants { get; private set; }
        public uint MaxVariant { get; set; }
        public List<ConfigPerforceInfo> PerforceInfos { get; private set; }
        #endregion // Properties

        #region Constructor(s)
        public ConfigGameView()
        {
            this.ToolsRootDir = Environment.GetEnvironmentVariable("RS_TOOLSROOT");
            this.ConfigCoreView = new ConfigCoreView(Path.Combine(this.ToolsRootDir, "config.xml"));

            List<String> variants;
            this.ConfigCoreView.query("/config/maxvariants/variant/@name", out variants);
            this.MaxVariants = variants;
            String defaultVariant;
            if (this.ConfigCoreView.query("/config/maxvariants/@default", out defaultVariant))
                this.MaxVariant = uint.Parse(defaultVariant);

            List<String> servers;
            this.ConfigCoreView.query("/config/perforce/server/@name", out servers);
            this.PerforceInfos = new List<ConfigPerforceInfo>();
            for (int n = 1; n <= servers.Count; ++n)
            {
                ConfigPerforceInfo info = new ConfigPerforceInfo();
                info.Name = this.Attribute(n, "name");
                info.Server = this.Attribute(n, "server");
                info.Username = this.Attribute(n, "username");
                info.Workspace = this.Attribute(n, "workspace");
                this.PerforceInfos.Add(info);
            }
        }
        #endregion // Constructor(s)

        #region Private Methods
        private String Attribute(int server, String name)
        {
            String value;
            this.ConfigCoreView.query(String.Format("/config/perforce/server[{0}]/@{1}", server, name), out value);
            return value;
        }
        #endregion // Private Methods
    } // ConfigGameView
} // RSG.Base.ConfigParser
