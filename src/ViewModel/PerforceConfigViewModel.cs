using System;
using RSG.Base.Editor;
using RSG.Base.Editor.Command;
using Installer.Model;

namespace Installer.ViewModel
{
    /// <summary>
    /// View model that represents the perforce configuration for the installer. 
    /// </summary>
    internal class PerforceConfigViewModel : ViewModelBase
    {
        /// <summary>
        /// Whether this configuration is the chosen one in the list.
        /// </summary>
        public Boolean IsSelected
        {
            get { return m_bIsSelected; }
            set
            {
                SetPropertyValue(value, () => this.IsSelected,
                    new PropertySetDelegate(delegate(Object newValue) { m_bIsSelected = (Boolean)newValue; }));
            }
        }
        private Boolean m_bIsSelected;

        public String Name
        {
            get { return m_sName; }
            set
            {
                SetPropertyValue(value, () => this.Name,
                    new PropertySetDelegate(delegate(Object newValue) { m_sName = (string)newValue; }));
            }
        }
        private string m_sName;

        public String Server
        {
            get { return m_sServer; }
            set
            {
                SetPropertyValue(value, () => this.Server,
                    new PropertySetDelegate(delegate(Object newValue) { m_sServer = (string)newValue; }));
            }
        }
        private string m_sServer;

        public String Username
        {
            get { return m_sUsername; }
            set
            {
                SetPropertyValue(value, () => this.Username,
                    new PropertySetDelegate(delegate(Object newValue) { m_sUsername = (string)newValue; }));
            }
        }
        private string m_sUsername;

        public String Workspace
        {
            get { return m_sWorkspace; }
            set
            {
                SetPropertyValue(value, () => this.Workspace,
                    new PropertySetDelegate(delegate(Object newValue) { m_sWorkspace = (string)newValue; }));
            }
        }
        private string m_sWorkspace;

        /// <summary>
        /// Copies the model's values once. Later changes to either object do not reach the other.
        /// </summary>
        public PerforceConfigViewModel(PerforceConfig model, bool selected)
        {
            this.IsSelected = selected;
            this.Name = model.Name;
            this.Server = model.Server;
            this.Username = model.Username;
            this.Workspace = model.Workspace;
        }

    } // PerforceConfigViewModel
} // Installer.ViewModel
