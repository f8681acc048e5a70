/*
 * Holds one Perforce connection entry: name, server, username and workspace. Each setter hands the
 * value to ModelBase's SetPropertyValue with a delegate that stores it in the backing field, so
 * every assignment, including those in the constructors, goes through the base class rather than
 * writing the field directly. One constructor gives empty strings, one takes four strings and one
 * copies a ConfigPerforceInfo.
 */
using System;
using RSG.Base.ConfigParser;
using RSG.Base.Editor;
using RSG.Base.Editor.Command;

namespace Installer.Model
{
    /// <summary>
    /// Represents the perforce configuration node in a perforce config file
    /// </summary>
    internal class PerforceConfig : ModelBase
    {
        #region Properties

        private string m_sName;
        public string Name
        {
            get { return m_sName; }
            set
            {
                // SetPropertyValue gets the new value, an expression naming this property, and the
                // delegate that performs the store.
                SetPropertyValue(value, () => this.Name,
                    new PropertySetDelegate(delegate(Object newValue) { m_sName = (string)newValue; }));
            }
        }

        private string m_sServer;
        public string Server
        {
            get { return m_sServer; }
            set
            {
                SetPropertyValue(value, () => this.Server,
                    new PropertySetDelegate(delegate(Object newValue) { m_sServer = (string)newValue; }));
            }
        }

        private string m_sUsername;
        public string Username
        {
            get { return m_sUsername; }
            set
            {
                SetPropertyValue(value, () => this.Username,
                    new PropertySetDelegate(delegate(Object newValue) { m_sUsername = (string)newValue; }));
            }
        }

        private string m_sWorkspace;
        public string Workspace
        {
            get { return m_sWorkspace; }
            set
            {
                SetPropertyValue(value, () => this.Workspace,
                    new PropertySetDelegate(delegate(Object newValue) { m_sWorkspace = (string)newValue; }));
            }
        }
        #endregion

        #region Constructors

        public PerforceConfig()
        {
            // Starts every field as an empty string rather than null.
            Name = string.Empty;
            Server = string.Empty;
            Username = string.Empty;
            Workspace = string.Empty;
        }

        public PerforceConfig(string name, string server, string username, string workspace)
        {
            // A null argument throws NullReferenceException at Clone.
            Name = name.Clone() as string;
            Server = server.Clone() as string;
            Username = username.Clone() as string;
            Workspace = workspace.Clone() as string;
        }

        /// <summary>
        /// Null or empty fields in info are skipped, so those properties stay null, unlike the
        /// empty strings of the parameterless constructor.
        /// </summary>
        public PerforceConfig(ConfigPerforceInfo info)
        {
            if (!String.IsNullOrEmpty(info.Name))
            {
                this.Name = info.Name.Clone() as string;
            }
            if (!String.IsNullOrEmpty(info.Server))
            {
                this.Server = info.Server.Clone() as string;
            }
            if (!String.IsNullOrEmpty(info.Username))
            {
                this.Username = info.Username.Clone() as string;
            }
            if (!String.IsNullOrEmpty(info.Workspace))
            {
                this.Workspace = info.Workspace.Clone() as string;
            }
        }
        #endregion
    } // PerforceConfig
} // Installer.Model
