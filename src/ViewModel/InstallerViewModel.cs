/*
 * Top-level view model holding a title and a collection of Perforce config view models. Both
 * setters are private and go through ViewModelBase's SetPropertyValue.
 */
using System;
using System.Collections.ObjectModel;
using Installer.Model;
using RSG.Base.Editor;
using RSG.Base.Editor.Command;

namespace Installer.ViewModel
{
    internal class InstallerViewModel : ViewModelBase
    {
        public String Title
        {
            get { return m_sTitle; }
            private set
            {
                // The delegate stores into the backing field once SetPropertyValue has the new
                // value.
                SetPropertyValue(value, () => this.Title,
                    new PropertySetDelegate(delegate(Object val) { m_sTitle = (string)val; }));
            }
        }
        private string m_sTitle;

        public ObservableCollection<PerforceConfigViewModel> PerforceConfigs
        {
            get { return m_PerforceConfigs; }
            private set
            {
                // SetPropertyValue covers only replacing the whole collection; items added to or
                // removed from it raise ObservableCollection's own change events.
                SetPropertyValue(value, () => this.PerforceConfigs,
                    new PropertySetDelegate(delegate(Object val) { m_PerforceConfigs = (ObservableCollection<PerforceConfigViewModel>)val; }));
            }
        }
        private ObservableCollection<PerforceConfigViewModel> m_PerforceConfigs;

        /// <summary>
        /// Neither property is set here, so both start null.
        /// </summary>
        public InstallerViewModel()
        {
        }
    } // InstallerViewModel
} // Installer.ViewModel
