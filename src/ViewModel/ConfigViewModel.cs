/*
 * View model that exposes a PerforceConfigViewModel through an auto-property assigned from
 * outside.
 */
using Installer.Model;
using RSG.Base.Editor;

namespace Installer.ViewModel
{
    internal class ConfigViewModel : ViewModelBase
    {
        public PerforceConfigViewModel Perforce
        {
            get;
            set;
        }

        public ConfigViewModel(Config model)
        {
        }
    }
} // Installer.ViewModel namespace
