/*
 * Wraps one PerforceConfig for binding. Name, Server, Username and Workspace are read straight
 * from the model, and their setters pass a delegate to SetPropertyValue that writes into the
 * model, so this class keeps no copy of those values. IsSelected is the only state held here.
 * Because the model's own setters also call SetPropertyValue, each write passes through both
 * layers.
 */
using System;
using RSG.Base.Editor;
using RSG.Base.Editor.Command;
using System.Linq.Expressions;
using Installer.Model;

namespace Installer.ViewModel
{
    /// <summary>
    /// View model that represents the perforce configuration for the installer. 
    /// </summary>
    internal class PerforceConfigViewModel : ViewModelBase
    {
        #region Controller Variables
        /// <summary>
        /// Set once by the constructor; every UI property dereferences it, so a null model makes
        /// each getter throw.
        /// </summary>
        private Model.PerforceConfig Model;
        #endregion // Controller Variables

        public Boolean IsSelected
        {
            get { return m_bIsSelected; }
            set
            {
                // Selection is kept here, not on the model.
                SetPropertyValue(value, () => this.IsSelected,
                    new PropertySetDelegate(delegate(Object newValue) { m_bIsSelected = (Boolean)newValue; }));
            }
        }
        private Boolean m_bIsSelected;

        #region UI Properties
        public string Name
        {
            get
            {
                return this.Model.Name;
            }
            set
            {
                // The expression names the model's property, and SetModelName performs the store
                // into the model.
                this.SetPropertyValue(value, () => this.Model.Name,
                            new PropertySetDelegate(SetModelName));
            }
        }
        public string Server
        {
            get
            {
                return this.Model.Server;
            }
            set
            {
                // Works like Name, with SetModelServer doing the store.
                this.SetPropertyValue(value, () => this.Model.Server,
                            new PropertySetDelegate(SetModelServer));
            }
        }
        public string Username
        {
            get
            {
                return this.Model.Username;
            }
            set
            {
                // Works like Name, with SetModelUsername doing the store.
                this.SetPropertyValue(value, () => this.Model.Username,
                            new PropertySetDelegate(SetModelUsername));
            }
        }
        public string Workspace
        {
            get
            {
                return this.Model.Workspace;
            }
            set
            {
                // Works like Name, with SetModelWorkspace doing the store.
                this.SetPropertyValue(value, () => this.Model.Workspace,
                            new PropertySetDelegate(SetModelWorkspace));
            }
        }
        #endregion // UI Properties

        #region Constructor(s)
        public PerforceConfigViewModel(Model.PerforceConfig model)
        {
            this.Model = model;
        }

        /// <summary>
        /// Wraps the model, so every write goes to it, and sets whether it is selected.
        /// </summary>
        public PerforceConfigViewModel(PerforceConfig model, bool selected)
            : this(model)
        {
            // IsSelected is set through its setter, so even this first value goes through
            // SetPropertyValue.
            this.IsSelected = selected;
        }
        #endregion // Constructor(s)

        #region Private Methods
        /// <summary>
        /// These four delegates cast the value to string, so a non-string value throws
        /// InvalidCastException.
        /// </summary>
        private void SetModelName(object newValue)
        {
            this.Model.Name = (string)newValue;
        }

        private void SetModelServer(object newValue)
        {
            this.Model.Server = (string)newValue;
        }

        private void SetModelUsername(object newValue)
        {
            this.Model.Username = (string)newValue;
        }

        private void SetModelWorkspace(object newValue)
        {
            this.Model.Workspace = (string)newValue;
        }
        #endregion // Private Methods

    } // PerforceConfigViewModel
} // Installer.ViewModel
