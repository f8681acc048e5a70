/*
 * Holds one branch's name and its list of TargetConfig entries; the Project page lists these
 * branches and shows the Targets of the selected one in its grid.
 */
using System.Collections.Generic;

namespace Installer.Model
{
    class BranchConfig
    {
        private string name;
        private List<TargetConfig> targets;

        public BranchConfig()
        {
            // Starts with an empty list so Targets is non-null until the setter replaces it.
            this.targets = new List<TargetConfig>();
        }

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
        
        public List<TargetConfig> Targets
        {
            get
            {
                return this.targets;
            }

            set
            {
                this.targets = value;
            }
        }
    }
}
