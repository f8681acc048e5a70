/*
 * A build target that can be switched on or off within a branch. Name is a plain field-backed
 * property, while Enabled passes changes through ViewModelBase.SetPropertyValue. The Project page
 * shows targets in a grid, binding Name and Enabled, and its click handlers flip Enabled.
 */
using RSG.Base.Editor;
using System.Windows;
using System.Security;
using Microsoft.Win32;
using System.Linq.Expressions;
using RSG.Base.Editor.Command;

namespace Installer.Model
{
    class TargetConfig : ViewModelBase
    {
        #region Member variables
        private string name;
        private bool enabled;
        #endregion // Member variables

        #region Controller
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }
        public bool Enabled
        {
            get
            {
                return this.enabled;
            }
            set
            {
                // Passes the new value, the current value, an expression naming Enabled and
                // SetEnabled to the base class; the field changes only if the base class calls
                // SetEnabled.
                base.SetPropertyValue(value, this.enabled, () => this.Enabled,
                            new PropertySetDelegate(SetEnabled));
            }
        }
        #endregion Controller

        #region Private Methods
        private void SetEnabled(object newValue)
        {
            this.enabled = (bool)newValue;
        }
        #endregion // Private Methods
    }
}
